namespace LANDETRO.WebMonitor.UI.Services.Models
{
    /// <summary>
    /// Whether a build newer than the installed one can be had, and where.
    /// </summary>
    public class ProductStatus
    {
        public bool NewBuildAvailable { get; set; }
        public bool NewBuildIsMajor { get; set; }
        public string NewBuildProductVersion { get; set; }
        public string NewBuildVersion { get; set; }
        public string NewBuildUrl { get; set; }
    }
}
