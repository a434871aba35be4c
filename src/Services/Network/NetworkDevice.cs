using System.Collections.Generic;

namespace LANDETRO.WebMonitor.UI.Services.Network
{
    /// <summary>
    /// A network adapter of this machine and its IPv4 addresses.
    /// </summary>
    public class NetworkDevice
    {
        public string DeviceName { get; set; }
        public string DeviceDescription { get; set; }
        public IEnumerable<string> DeviceIps { get; set; }
    }
}
