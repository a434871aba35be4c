/*
 * View data for one auto-update entry: an id, links, image and text, its engine details, whether
 * it is enabled and licensed, and a license message.
 */
using System;
using System.Web;

using LANDETRO.WebMonitor.UI.Models;

namespace LANDETRO.WebMonitor.UI.Areas.Settings.Models
{
    public class AutoUpdateItemViewModel
    {
        public String Id { get; set; }
        public String DetailsUrl { get; set; }
        public Boolean IsEnabled { get; set; }
        public AutoUpdateEntity Type { get; set; }
        public String ImageUrl { get; set; }
        public String Text { get; set; }
        public EngineDetails Engine { get; set; }
        public Boolean IsLicensed { get; set; }
        public String LicenseMessage { get; set; }
    }
}
