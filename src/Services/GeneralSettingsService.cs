using System;
using System.Linq;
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
        /// The category and reputation index (0-100) the gateway last logged for the URL's site;
        /// an empty category and 0 for a site it has not seen.
        /// </summary>
        public Tuple<string, int> GetWebsiteCategoryAndReputationIndex(string url)
        {
            Uri uri;
            string site = Uri.TryCreate((url ?? string.Empty).Contains("://") ? url : "http://" + url, UriKind.Absolute, out uri) ? uri.Host : url;
            var found = Database.Query("SELECT c.Name, r.ReputationIndex FROM WebRequests r JOIN Sites s ON s.Id = r.SiteId LEFT JOIN Categories c ON c.Id = r.CategoryId " +
                                       "WHERE s.Name = @p0 COLLATE NOCASE ORDER BY r.Time DESC LIMIT 1",
                                       r => Tuple.Create(r.IsDBNull(0) ? string.Empty : r.GetString(0), r.IsDBNull(1) ? 0 : r.GetInt32(1)), site);
            return found.FirstOrDefault() ?? Tuple.Create(string.Empty, 0);
        }
    }
}
