/*
 * Holds one web category with an integer reputation index, a reputation category label and an
 * integer range value.
 */
namespace LANDETRO.WebMonitor.UI.Areas.Dashboard.Models
{
    public class WebCatageoryLookup
    {
        public int ReputationIndex { get; set; }
        public string Category { get; set; }
        public string ReputationIndexCategory { get; set; }
        public int ReputationIndexCategoryRange { get; set; }

        public WebCatageoryLookup()
        { }
    }
}
