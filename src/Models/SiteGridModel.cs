/*
 * One row of a per-site usage grid; besides traffic and counts it carries the site's Category name
 * and an integer ReputationIndex, with amounts and percentage kept as display strings.
 */
namespace LANDETRO.WebMonitor.UI.Models
{
    public class SiteGridModel
    {
        public int ID { get; set; }
        public int Index { get; set; }
        public string Site { get; set; }
        public string Downloaded { get; set; }
        public string Uploaded { get; set; }
        public int Hits { get; set; }
        public int Breaches { get; set; }
        public int Users { get; set; }
        public int UsersBlocked { get; set; }
        public string Category { get; set; }
        public int ReputationIndex { get; set; }
        public string Percentage { get; set; }
    }
}
