using System.Collections.Generic;
using LANDETRO.WebMonitor.UI.Models;

namespace LANDETRO.WebMonitor.UI.Services.Models
{
    /// <summary>
    /// General options of the console. Anonymization is turned off only with both of the
    /// passwords it was turned on with (Password1 and Password2).
    /// </summary>
    public class SettingsOptions
    {
        public int DownloadedFilesRetention { get; set; } = 1;
        public Language Language { get; set; }
        public bool AnonymizationEnabled { get; set; }
        public string Password1 { get; set; }
        public string Password2 { get; set; }
        public int TemporaryWhitelistHours { get; set; } = 1;
        public string ProxyArrayIpAddress { get; set; }
    }

    /// <summary>
    /// Proxy settings of the gateway.
    /// </summary>
    public class ProxySettings
    {
        public bool ProxyAuthenticationEnabled { get; set; }
        public NetworkConfiguration NetworkConfiguration { get; set; }
        public string Server { get; set; }
        public int Port { get; set; } = 8080;
        public bool ListenOnAll { get; set; } = true;
        public bool UseWpad { get; set; }
        public bool PublishIpInWpad { get; set; }
        public bool BasicAuthenticationEnabled { get; set; }
        public IEnumerable<string> ExcludedIps { get; set; }
        public bool ChainedProxyEnabled { get; set; }
        public string ProxyServer { get; set; }
        public int ProxyPort { get; set; }
        public bool ProxyUseCurrentCredentials { get; set; }
        public string ProxyUsername { get; set; }
        public string ProxyPassword { get; set; }
    }
}
