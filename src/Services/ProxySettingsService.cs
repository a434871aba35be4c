using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using LANDETRO.WebMonitor.UI.Helpers;
using LANDETRO.WebMonitor.UI.Services.Dal;
using LANDETRO.WebMonitor.UI.Services.Models;
using Microsoft.Win32;
using Mono.Security.X509;
using Mono.Security.X509.Extensions;
using Stubs.Servers;

namespace LANDETRO.WebMonitor.UI.Services
{
    /// <summary>
    /// Proxy settings of the gateway, kept in the settings store.
    /// </summary>
    public class ProxySettingsService
    {
        public ProxySettings GetProxySettings()
        {
            return SettingsStore.Get<ProxySettings>("ProxySettings");
        }

        public void SetProxySettings(ProxySettings settings)
        {
            SettingsStore.Set("ProxySettings", settings);
        }

        public TransparentProxySettingsData GetTransparentProxySettings()
        {
            return SettingsStore.Get<TransparentProxySettingsData>("TransparentProxySettings");
        }

        public void SetTransparentProxySettings(TransparentProxySettingsData settings)
        {
            SettingsStore.Set("TransparentProxySettings", settings);
        }

        /// <summary>
        /// The stored HTTPS scanning settings; a new certificate's name and expiry start as the
        /// setup wizard's (LANDETRO_WebMon_Cert, in two years).
        /// </summary>
        public HttpsScanningSettings GetHttpsScanningSettings()
        {
            var settings = SettingsStore.Get<HttpsScanningSettings>("HttpsScanningSettings");
            if (string.IsNullOrEmpty(settings.NewCertificateName))
            {
                settings.NewCertificateName = "LANDETRO_WebMon_Cert";
            }
            if (settings.ExpirationDate == default(DateTime))
            {
                settings.ExpirationDate = DateTime.Now.AddYears(2);
            }
            return settings;
        }

        /// <summary>
        /// Stores the settings; a certificate given (RawCACertificate not null) becomes the CA,
        /// otherwise the current CA stays. The settings name the CA in use.
        /// </summary>
        public void SetHttpsScanningSettings(HttpsScanningSettings settings, CACertificateInformation certificate)
        {
            if (certificate != null && certificate.RawCACertificate != null)
            {
                SettingsStore.Set("CACertificate", Describe(certificate.RawCACertificate));
            }
            var current = SettingsStore.Get<CACertificateInformation>("CACertificate");
            settings.CertificateName = current.IssuerName;
            settings.ExpirationDateStr = current.ExpirationDateString;
            SettingsStore.Set("HttpsScanningSettings", settings);
        }

        /// <summary>
        /// The cache settings; the folder is the default one until another is stored.
        /// </summary>
        public ProxyCacheSettingsData GetProxyCacheSettings()
        {
            var settings = SettingsStore.Get<ProxyCacheSettingsData>("ProxyCacheSettings");
            if (settings.Path == null)
            {
                settings.Path = GetDefaultCachePath();
            }
            return settings;
        }

        public void SetProxyCacheSettings(ProxyCacheSettingsData settings)
        {
            SettingsStore.Set("ProxyCacheSettings", settings);
        }

        /// <summary>
        /// The Cache folder in the installation folder.
        /// </summary>
        public string GetDefaultCachePath()
        {
            var installPath = RegistryHelper.GetValue<string>("SOFTWARE\\LANDETRO\\WebMonitor", "Path", value => Convert.ToString(value));
            return Path.Combine(string.IsNullOrEmpty(installPath) ? AppDomain.CurrentDomain.BaseDirectory : installPath, "Cache");
        }

        /// <summary>
        /// For WPAD: this machine's addresses (IPv4, IPv6) on its adapters, and the DNS and DHCP
        /// servers those adapters use, where the WPAD entry is published.
        /// </summary>
        public IEnumerable<WpadAddress> GetWpadAddresses()
        {
            var addresses = new List<WpadAddress>();
            foreach (var properties in NetworkInterface.GetAllNetworkInterfaces()
                .Where(n => n.OperationalStatus != OperationalStatus.Down && n.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                .Select(n => n.GetIPProperties()))
            {
                addresses.AddRange(properties.UnicastAddresses.Select(a => a.Address)
                    .Where(a => a.AddressFamily == AddressFamily.InterNetwork || a.AddressFamily == AddressFamily.InterNetworkV6)
                    .Select(a => new WpadAddress { Name = a.ToString(), WPADIPAddressType = a.AddressFamily == AddressFamily.InterNetwork ? WPADIPAddressType.IPv4 : WPADIPAddressType.IPv6 }));
                addresses.AddRange(properties.DnsAddresses.Select(a => new WpadAddress { Name = a.ToString(), WPADIPAddressType = WPADIPAddressType.Dns }));
                addresses.AddRange(properties.DhcpServerAddresses.Select(a => new WpadAddress { Name = a.ToString(), WPADIPAddressType = WPADIPAddressType.Dhcp }));
            }
            return addresses.GroupBy(a => new { a.Name, a.WPADIPAddressType }).Select(g => g.First()).ToList();
        }

        /// <summary>
        /// The IPv4 addresses of this machine's adapters that are not down, the loopback
        /// included: the addresses the proxy can listen on.
        /// </summary>
        public IEnumerable<string> GetAvailableProxyIps()
        {
            return NetworkInterface.GetAllNetworkInterfaces()
                .Where(n => n.OperationalStatus != OperationalStatus.Down)
                .SelectMany(n => n.GetIPProperties().UnicastAddresses)
                .Where(a => a.Address.AddressFamily == AddressFamily.InterNetwork)
                .Select(a => a.Address.ToString()).Distinct().ToList();
        }

        /// <summary>
        /// Whether the chained proxy accepts a connection at its address and port.
        /// </summary>
        public bool TestProxyChaining(ProxySettings settings)
        {
            return CanConnect(settings.ProxyServer, settings.ProxyPort);
        }

        /// <summary>
        /// Whether the transparent proxy accepts a connection at the proxy's listening address
        /// (the loopback when it listens on all) and the transparent port.
        /// </summary>
        public bool TestTransparentProxy()
        {
            var settings = GetProxySettings();
            var server = settings.ListenOnAll || string.IsNullOrEmpty(settings.Server) ? "127.0.0.1" : settings.Server;
            return CanConnect(server, GetTransparentProxySettings().TransparentProxyPort);
        }

        /// <summary>
        /// A new self-signed CA certificate (RSA 2048, SHA-256) of that name; it is not stored.
        /// </summary>
        public CACertificateInformation CreateCACertificate(string name, DateTime notBefore, DateTime notAfter)
        {
            var key = new RSACryptoServiceProvider(2048);
            // A positive serial number whose first byte is not 0: readers refuse a certificate
            // whose serial starts with a zero byte before one below 0x80.
            var serialNumber = Guid.NewGuid().ToByteArray();
            serialNumber[0] = (byte)((serialNumber[0] & 0x3F) | 0x40);
            var builder = new X509CertificateBuilder(3)
            {
                SerialNumber = serialNumber,
                IssuerName = "CN=" + name,
                SubjectName = "CN=" + name,
                NotBefore = notBefore.ToUniversalTime(),
                NotAfter = notAfter.ToUniversalTime(),
                SubjectPublicKey = key,
                Hash = "SHA256"
            };
            builder.Extensions.Add(new BasicConstraintsExtension { CertificateAuthority = true, Critical = true });
            builder.Extensions.Add(new KeyUsageExtension { KeyUsage = KeyUsages.keyCertSign | KeyUsages.cRLSign, Critical = true });
            return Describe(Pack(builder.Sign(key), key));
        }

        /// <summary>
        /// The certificate of an uploaded file without a password (.cer, or .pfx with its key).
        /// </summary>
        public CACertificateInformation ImportCACertificate(string path)
        {
            return ImportProtectedCACertificate(path, null);
        }

        /// <summary>
        /// The certificate and its private key from an uploaded .pfx protected by the password.
        /// </summary>
        public CACertificateInformation ImportProtectedCACertificate(string path, string password)
        {
            var certificate = new X509Certificate2(File.ReadAllBytes(path), password, X509KeyStorageFlags.Exportable);
            return Describe(Pack(certificate.RawData, certificate.HasPrivateKey ? certificate.PrivateKey : null));
        }

        /// <summary>
        /// The CA in use, as a .cer or a .pfx (no password).
        /// </summary>
        public byte[] ExportCACertificate(SslCertificateType type)
        {
            return ExportCustomCACertificate(type, SettingsStore.Get<CACertificateInformation>("CACertificate").RawCACertificate);
        }

        /// <summary>
        /// A certificate as created or imported, as a .cer (DER) or a .pfx (no password).
        /// </summary>
        public byte[] ExportCustomCACertificate(SslCertificateType type, byte[] rawCertificate)
        {
            return type == SslCertificateType.Cer
                ? new PKCS12(rawCertificate, string.Empty).Certificates[0].RawData
                : rawCertificate;
        }

        public bool IsOperatingSystemSupportedByShield()
        {
            return ShieldControl.IsOperatingSystemSupported;
        }

        /// <summary>
        /// Whether Microsoft ISA Server or Forefront TMG is installed (its registry key exists).
        /// </summary>
        public bool IsIsaTMGInstalled()
        {
            using (var key = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Fpc"))
            {
                return key != null;
            }
        }

        private static bool CanConnect(string host, int port)
        {
            try
            {
                using (var client = new TcpClient())
                {
                    return client.ConnectAsync(host, port).Wait(TimeSpan.FromSeconds(5)) && client.Connected;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        private static byte[] Pack(byte[] certificate, AsymmetricAlgorithm key)
        {
            var pkcs12 = new PKCS12 { Password = string.Empty };
            pkcs12.AddCertificate(new Mono.Security.X509.X509Certificate(certificate));
            if (key != null)
            {
                pkcs12.AddPkcs8ShroudedKeyBag(key);
            }
            return pkcs12.GetBytes();
        }

        private static CACertificateInformation Describe(byte[] rawCertificate)
        {
            var certificate = new X509Certificate2(new PKCS12(rawCertificate, string.Empty).Certificates[0].RawData);
            return new CACertificateInformation
            {
                RawCACertificate = rawCertificate,
                IssuerName = certificate.GetNameInfo(X509NameType.SimpleName, true),
                ExpirationDateString = certificate.NotAfter.ToString(new CultureInfo("en-US"))
            };
        }

        /// <summary>
        /// Makes the default CA certificate of HTTPS scanning the CA in use, unless there is one.
        /// </summary>
        public void CreateDefaultCaCertificate(string name, DateTime notAfter)
        {
            if (SettingsStore.Get<CACertificateInformation>("CACertificate").RawCACertificate == null)
            {
                SetHttpsScanningSettings(GetHttpsScanningSettings(), CreateCACertificate(name, DateTime.UtcNow, notAfter));
            }
        }
    }
}
