/*
 * Reads and writes the gateway's on/off switch and incoming adapter as one record, kept in the
 * settings store under one shared name.
 */
using LANDETRO.WebMonitor.UI.Services.Dal;
using LANDETRO.WebMonitor.UI.Services.GatewaySettings;

namespace LANDETRO.WebMonitor.UI.Services
{
    /// <summary>
    /// The gateway's general settings, kept in the settings store.
    /// </summary>
    public class GatewaySettingsService
    {
        /// <summary>
        /// Read and update share this key, so an update is what the next read sees.
        /// </summary>
        private const string GatewaySettingsName = "GatewaySettings";

        public GatewaySettingsData GetGatewaySettings()
        {
            return SettingsStore.Get<GatewaySettingsData>(GatewaySettingsName);
        }

        public void UpdateGatewaySettings(GatewaySettingsData settings)
        {
            SettingsStore.Set(GatewaySettingsName, settings);
        }
    }
}
