/*
 * One row of a per-category usage grid: Downloaded, Uploaded and Percentage are held as text ready
 * for display, while the counts are integers.
 */
namespace LANDETRO.WebMonitor.UI.Models
{
    public class CategoryGridModel
    {
        public int ID { get; set; }
        public int Index { get; set; }
        public string Category { get; set; }
        public string Downloaded { get; set; }
        public string Uploaded { get; set; }
        public int Hits { get; set; }
        public int Sites { get; set; }
        public int SitesBlocked { get; set; }
        public int Breaches { get; set; }
        public int Users { get; set; }
        public int UsersBlocked { get; set; }
        public string Percentage { get; set; }
    }
}
