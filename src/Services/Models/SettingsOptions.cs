using LANDETRO.WebMonitor.UI.Models;

namespace LANDETRO.WebMonitor.UI.Services.Models
{
    /// <summary>
    /// General options of the console. Anonymization is turned off only with both of the
    /// passwords it was turned on with (Password1 and Password2).
    /// </summary>
    public class SettingsOptions
    {
        public int DownloadedFilesRetention { get; set; }
        public Language Language { get; set; }
        public bool AnonymizationEnabled { get; set; }
        public string Password1 { get; set; }
        public string Password2 { get; set; }
        public int TemporaryWhitelistHours { get; set; }
        public string ProxyArrayIpAddress { get; set; }
    }

    /// <summary>
    /// Proxy settings of the gateway.
    /// </summary>
    public class ProxySettings
    {
        public bool ProxyAuthenticationEnabled { get; set; }
    }
}
