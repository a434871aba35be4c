/*
 * One row of a per-user usage grid keyed by UserIP, counting sites accessed and blocked, breaches
 * and policies breached, with amounts and percentage as strings.
 */
namespace LANDETRO.WebMonitor.UI.Models
{
    public class UserGridModel
    {
        public int ID { get; set; }
        public int Index { get; set; }
        public string UserIP { get; set; }
        public string Downloaded { get; set; }
        public string Uploaded { get; set; }
        public int Hits { get; set; }
        public int SitesAccessed { get; set; }
        public int SitesBlocked { get; set; }
        public int Breaches { get; set; }
        public int PoliciesBreached { get; set; }
        public string Percentage { get; set; }
    }
}
