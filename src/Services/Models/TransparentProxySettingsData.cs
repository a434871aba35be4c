namespace LANDETRO.WebMonitor.UI.Services.Models
{
    /// <summary>
    /// Transparent proxy settings of the gateway.
    /// </summary>
    public class TransparentProxySettingsData
    {
        public bool Enabled { get; set; }
        public bool AuthenticationEnabled { get; set; }
    }
}
