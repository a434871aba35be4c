using LANDETRO.WebMonitor.UI.Services.Dal;
using LANDETRO.WebMonitor.UI.Services.Models;

namespace LANDETRO.WebMonitor.UI.Services
{
    /// <summary>
    /// General options of the console, kept in the settings store.
    /// </summary>
    public class GeneralSettingsService
    {
        private const string SettingsOptionsName = "SettingsOptions";

        /// <summary>
        /// The stored options; the anonymization passwords are not handed out.
        /// </summary>
        public SettingsOptions GetSettingsOptions()
        {
            var options = SettingsStore.Get<SettingsOptions>(SettingsOptionsName);
            options.Password1 = null;
            options.Password2 = null;
            return options;
        }

        /// <summary>
        /// Stores the options. Turning anonymization on keeps the two passwords given with it;
        /// otherwise the stored passwords stay as they were.
        /// </summary>
        public void SetSettingsOptions(SettingsOptions options)
        {
            var stored = SettingsStore.Get<SettingsOptions>(SettingsOptionsName);
            if (!options.AnonymizationEnabled || stored.AnonymizationEnabled)
            {
                options.Password1 = stored.Password1;
                options.Password2 = stored.Password2;
            }
            SettingsStore.Set(SettingsOptionsName, options);
        }

        /// <summary>
        /// Whether the password is the first (or else the second) anonymization password.
        /// </summary>
        public bool ValidateAnonimizationPassword(bool isFirstPassword, string password)
        {
            var stored = SettingsStore.Get<SettingsOptions>(SettingsOptionsName);
            return password != null && password == (isFirstPassword ? stored.Password1 : stored.Password2);
        }

        /// <summary>
        /// The stored search-engine options.
        /// </summary>
        public SearchEnginesSettingsModel GetSearchEnginesSettings()
        {
            return SettingsStore.Get<SearchEnginesSettingsModel>("SearchEnginesSettings");
        }

        public void SetSearchEnginesSettings(SearchEnginesSettingsModel settings)
        {
            SettingsStore.Set("SearchEnginesSettings", settings);
        }

        /// <summary>
        /// The stored flags of the warnings the administrator has turned off.
        /// </summary>
        public WarningModalShowFlags GetWarningModalShowFlags()
        {
            return SettingsStore.Get<WarningModalShowFlags>("WarningModalShowFlags");
        }
    }
}
