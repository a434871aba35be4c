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
        /// How many hours a temporary allowance lasts unless its end is chosen.
        /// </summary>
        public int GetTemporaryWhitelistHours()
        {
            return GetSettingsOptions().TemporaryWhitelistHours;
        }

        /// <summary>
        /// Whether sites missing from the local categorization are looked up online.
        /// </summary>
        public bool GetWebCategorization()
        {
            return SettingsStore.Get<bool>("WebCategorizationOnlineLookup");
        }

        public void SetWebCategorization(bool useOnlineLookup)
        {
            SettingsStore.Set("WebCategorizationOnlineLookup", useOnlineLookup);
        }

        /// <summary>
        /// The category and reputation index of the site of a URL, from the engine's
        /// categorization: the host's own entry or its nearest parent domain's; an empty category
        /// and index 0 when none is known.
        /// </summary>
        public Tuple<string, int> GetWebsiteCategoryAndReputationIndex(string url)
        {
            Uri uri;
            string site = Uri.TryCreate(url.Contains("://") ? url : "http://" + url, UriKind.Absolute, out uri) ? uri.Host : url;
            while (site.Length > 0)
            {
                var found = Database.Query("SELECT c.Name, w.ReputationIndex FROM WebsiteCategorization w JOIN Categories c ON c.Id = w.CategoryId WHERE w.Site = @p0",
                    r => Tuple.Create(r.GetString(0), r.GetInt32(1)), site.ToLowerInvariant()).FirstOrDefault();
                if (found != null)
                {
                    return found;
                }
                int dot = site.IndexOf('.');
                site = dot < 0 ? string.Empty : site.Substring(dot + 1);
            }
            return Tuple.Create(string.Empty, 0);
        }
    }
}
