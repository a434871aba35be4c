/*
 * Data for a tooltip: id, title, link, image, and image HTML attributes as any object.
 */
namespace LANDETRO.WebMonitor.UI.Models
{
    public class TooltipViewModel
    {
        public string Id { get; set; }
        public string Title { get; set; }
        public string Url { get; set; }
        public string ImageUrl { get; set; }
        public object ImageHtmlAttributes { get; set; }
    }
}
