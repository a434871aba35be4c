/*
 * A plain model for one application's category record: its name, category, a risk index and a
 * productivity index each paired with text, and a description.
 */
namespace LANDETRO.WebMonitor.UI.Areas.Dashboard.Models
{
    public class ApplicationCategoryLookup
    {
        public string AppName { get; set; }
        public string Category { get; set; }
        public int RiskIndex { get; set; }
        public string RiskIndexDescription { get; set; }
        public int ProductivityIndex { get; set; }
        public string ProductivityIndexDescription { get; set; }
        public string Description { get; set; }

        public ApplicationCategoryLookup()
        { }
    }
}
