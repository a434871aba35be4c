using LANDETRO.WebMonitor.UI.Services.Dal;
using LANDETRO.WebMonitor.UI.Services.Models;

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

        public TransparentProxySettingsData GetTransparentProxySettings()
        {
            return SettingsStore.Get<TransparentProxySettingsData>("TransparentProxySettings");
        }

        public ProxyCacheSettingsData GetProxyCacheSettings()
        {
            return SettingsStore.Get<ProxyCacheSettingsData>("ProxyCacheSettings");
        }

        public void SetProxyCacheSettings(ProxyCacheSettingsData settings)
        {
            SettingsStore.Set("ProxyCacheSettings", settings);
        }
    }
}
