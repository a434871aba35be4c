namespace LANDETRO.WebMonitor.UI.Services.GatewaySettings
{
    /// <summary>
    /// The gateway (interceptor): on or off, and the network adapter (by device name) its
    /// traffic comes in on.
    /// </summary>
    public class GatewaySettingsData
    {
        public bool Enabled { get; set; }
        public string IncomingInterface { get; set; }
    }
}
