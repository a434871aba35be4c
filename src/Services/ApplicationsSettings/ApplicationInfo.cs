namespace LANDETRO.WebMonitor.UI.Services.ApplicationsSettings
{
    /// <summary>
    /// An application the gateway recognizes, with its category.
    /// </summary>
    public class ApplicationInfo
    {
        public string Name { get; set; }
        public string Category { get; set; }
    }
}
