/*
 * Display data for one engine item: CSS class, update and details URLs, title, image, description,
 * enabled and licensed flags, and the image and text used while changes save.
 */
using System;
using System.Web;

namespace LANDETRO.WebMonitor.UI.Areas.Settings.Models
{
    public class EngineItemViewModel
    {
        public String CssClass { get; set; }
        public String UpdateUrl { get; set; }
        public String DetailsUrl { get; set; }
        public String Title { get; set; }
        public String ImageUrl { get; set; }
        public Boolean IsEnabled { get; set; }
        public String Description { get; set; }
        public String SavingChangesImageUrl { get; set; }
        public String SavingChangesText { get; set; }
        public Boolean IsLicensed { get; set; }
    }
}
