using LANDETRO.WebMonitor.UI.Services.Dal;
using Stubs.Servers;
using RelaySettingsData = LANDETRO.WebMonitor.UI.Services.Models.RelaySettings;

namespace LANDETRO.WebMonitor.UI.Services.RelaySettings
{
    /// <summary>
    /// The relay of the remote agents: its settings, kept in the settings store, and its state.
    /// </summary>
    public class RelaySettingsService
    {
        public RelaySettingsData GetRelaySettings()
        {
            return SettingsStore.Get<RelaySettingsData>("RelaySettings");
        }

        public void SetRelaySettings(RelaySettingsData settings)
        {
            SettingsStore.Set("RelaySettings", settings);
        }

        /// <summary>
        /// Contacts the relay the settings name.
        /// </summary>
        public RelayStatus CheckRelaySettings(RelaySettingsData settings)
        {
            var answer = RelayServer.Contact(settings.RelayName, settings.RelayPort);
            return new RelayStatus
            {
                IsEnabled = settings.RelayIsEnabled,
                IsValid = answer.Reachable,
                IsEncryptionKeyValid = answer.ServerIdAccepted,
                IsUpToDate = answer.UpToDate
            };
        }

        /// <summary>
        /// The state of the stored relay; it is contacted only when enabled.
        /// </summary>
        public RelayStatus GetRelayStatus()
        {
            var settings = GetRelaySettings();
            return settings.RelayIsEnabled ? CheckRelaySettings(settings) : new RelayStatus();
        }
    }

    public class RelayStatus
    {
        public bool IsEnabled { get; set; }
        public bool IsValid { get; set; }
        public bool IsEncryptionKeyValid { get; set; }
        public bool IsUpToDate { get; set; }
    }
}
