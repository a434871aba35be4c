using System.Collections.Generic;
using System.ComponentModel;
using LANDETRO.WebMonitor.UI.Infrastructure;

namespace LANDETRO.WebMonitor.UI.Areas.Settings.Models
{
    /// <summary>
    /// General proxy settings as the proxy pages show and post them. The chained proxy's server
    /// and port are required (the pages drop those errors while chaining is off).
    /// </summary>
    public class ProxySettings
    {
        public NetworkConfiguration NetworkConfiguration { get; set; }

        public string Server { get; set; }

        [DisplayName("Port")]
        [WebMonitorRequired]
        [PortRange]
        public int Port { get; set; }

        public bool ListenOnAll { get; set; }

        public bool UseWpad { get; set; }

        public bool PublishIpInWpad { get; set; }

        public bool ProxyAuthenticationEnabled { get; set; }

        public bool BasicAuthenticationEnabled { get; set; }

        public IEnumerable<string> ExcludedIps { get; set; }

        /// <summary>
        /// The address being typed into the excluded list (older page).
        /// </summary>
        public string IpToAdd { get; set; }

        public bool ChainedProxyEnabled { get; set; }

        [DisplayName("Server")]
        [WebMonitorRequired]
        public string ProxyServer { get; set; }

        [DisplayName("Port")]
        [WebMonitorRequired]
        [PortRange]
        public int ProxyPort { get; set; }

        public bool ProxyUseCurrentCredentials { get; set; }

        public string ProxyUsername { get; set; }

        public string ProxyPassword { get; set; }

        /// <summary>
        /// This machine's adapters and their addresses (newer page).
        /// </summary>
        public LanAdapter[] LanAdapters { get; set; }

        /// <summary>
        /// The addresses the proxy can listen on (older page).
        /// </summary>
        public IEnumerable<string> AvailableIps { get; set; }

        /// <summary>
        /// Where WPAD is to be published, shown after a save with WPAD on (older page).
        /// </summary>
        public IEnumerable<string> WpadDnsServers { get; set; }

        public IEnumerable<string> WpadDhcpServers { get; set; }
    }
}
