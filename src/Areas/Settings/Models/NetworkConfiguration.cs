/*
 * Network setup modes with explicit values: simple proxy is 0 and gateway is 1.
 */
namespace LANDETRO.WebMonitor.UI.Areas.Settings.Models
{
    public enum NetworkConfiguration
    {
        SimpleProxyMode  = 0,
        GatewayMode  = 1
    }
}
