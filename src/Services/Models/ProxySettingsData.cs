using System.Collections.Generic;

namespace LANDETRO.WebMonitor.UI.Services.Models
{
    /// <summary>
    /// How the gateway sits in the network; members match the Settings page's enum by name.
    /// </summary>
    public enum NetworkConfiguration
    {
        SimpleProxyMode = 0,
        GatewayMode = 1
    }

    /// <summary>
    /// Interception of traffic that is not sent to the proxy (gateway mode only).
    /// </summary>
    public class TransparentProxySettingsData
    {
        public bool Enabled { get; set; }
        public int TransparentProxyPort { get; set; } = 8081;
        public bool InheritGeneralProxyAuthSettings { get; set; }
        public bool AuthenticationEnabled { get; set; }
        public bool BasicAuthenticationEnabled { get; set; }
        public List<string> ExcludedIps { get; set; } = new List<string>();
    }

    /// <summary>
    /// The proxy's download cache; its size starts at 1 MB, the least both cache pages take (one in
    /// MB, the other in KB).
    /// </summary>
    public class ProxyCacheSettingsData
    {
        public bool Enabled { get; set; }
        public string Path { get; set; }
        public int MaxSizeKb { get; set; } = 1024;
    }

    /// <summary>
    /// A CA certificate of HTTPS scanning: the certificate with its private key as PKCS#12 (no
    /// password), its issuer's name and its expiry (en-US date and time).
    /// </summary>
    public class CACertificateInformation
    {
        public byte[] RawCACertificate { get; set; }
        public string IssuerName { get; set; }
        public string ExpirationDateString { get; set; }
    }

    /// <summary>
    /// Export form of a certificate: the public certificate alone, or with its private key.
    /// </summary>
    public enum SslCertificateType
    {
        Cer = 0,
        Pfx = 1
    }

    /// <summary>
    /// What a WPAD address is: one of this machine's addresses the WPAD file points browsers to
    /// (IPv4, IPv6), or a server where WPAD has to be published (Dns, Dhcp).
    /// </summary>
    public enum WPADIPAddressType
    {
        IPv4,
        IPv6,
        Dns,
        Dhcp
    }

    public class WpadAddress
    {
        public string Name { get; set; }
        public WPADIPAddressType WPADIPAddressType { get; set; }
    }

    /// <summary>
    /// The relay that remote agents reach the gateway through.
    /// </summary>
    public class RelaySettings
    {
        public string RelayName { get; set; }
        public int RelayPort { get; set; }
        public bool RelayIsEnabled { get; set; }
    }
}
