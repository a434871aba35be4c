/*
 * Holds a page heading's title, its image URL and HTML attributes, an alert flag and a tooltip
 * model.
 */
using LANDETRO.WebMonitor.UI.Models;

namespace LANDETRO.WebMonitor.UI.Areas.Settings.Models
{
    public class PageTitleViewModel
    {
        public string Title { get; set; }
        public string ImageUrl { get; set; }
        public object ImageHtmlAttributes { get; set; }
        public bool IsAlertTitle { get; set; }
        public TooltipViewModel Tooltip { get; set; }
    }
}
