namespace LANDETRO.WebMonitor.UI.Services.Models
{
    /// <summary>
    /// The proxy's download cache: on or off, its folder and its size.
    /// </summary>
    public class ProxyCacheSettingsData
    {
        public bool Enabled { get; set; }
        public string Path { get; set; }
        public int MaxSizeKb { get; set; }
    }
}
