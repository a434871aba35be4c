using System;
using System.Collections.Generic;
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

        public WarningModalShowFlags GetWarningModalShowFlags()
        {
            return SettingsStore.Get<WarningModalShowFlags>("WarningModalShowFlags");
        }

        /// <summary>
        /// Stores the whole set of flags.
        /// </summary>
        public void SetWarningModalShowFlags(WarningModalShowFlags flags)
        {
            SettingsStore.Set("WarningModalShowFlags", flags);
        }

        public IEnumerable<SearchEngine> GetSearchEngines()
        {
            return Database.Query("SELECT Name FROM SearchEngines", r => new SearchEngine { Name = r.GetString(0) });
        }

        /// <summary>
        /// The engine's category and 0..100 reputation index of the site of the URL: of its host,
        /// else of the nearest parent domain the engine knows; an empty category and 0 for a site
        /// it does not know.
        /// </summary>
        public Tuple<string, int> GetWebsiteCategoryAndReputationIndex(string url)
        {
            Uri uri;
            string host = Uri.TryCreate(url.Contains("://") ? url : "http://" + url, UriKind.Absolute, out uri) ? uri.Host : url;
            for (var domain = host; domain.Length > 0; domain = domain.Contains(".") ? domain.Substring(domain.IndexOf('.') + 1) : string.Empty)
            {
                var found = Database.Query("SELECT Category, ReputationIndex FROM SiteCategorization WHERE Site = @p0 COLLATE NOCASE",
                    r => Tuple.Create(r.GetString(0), r.GetInt32(1)), domain).FirstOrDefault();
                if (found != null)
                {
                    return found;
                }
            }
            return Tuple.Create(string.Empty, 0);
        }

        /// <summary>
        /// The ID the installer gave this installation (value "ID" of the product's registry
        /// key), which the remote agents and relays are set up with.
        /// </summary>
        public string GetAppInstallID()
        {
            return Helpers.RegistryHelper.GetValue("SOFTWARE\\LANDETRO\\WebMonitor", "ID", Convert.ToString);
        }
    }
}
