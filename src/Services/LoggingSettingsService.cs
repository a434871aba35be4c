using System.Linq;
using LANDETRO.WebMonitor.UI.Services.Dal;
using LANDETRO.WebMonitor.UI.Services.Models;

namespace LANDETRO.WebMonitor.UI.Services
{
    /// <summary>
    /// What the gateway logs and for how long.
    /// </summary>
    public class LoggingSettingsService
    {
        private const string LoggingOptionsName = "LoggingOptions";

        /// <summary>
        /// The stored logging settings; until some are stored, logging is on with no exceptions.
        /// </summary>
        public LoggingOptions GetLoggingSettings()
        {
            var options = SettingsStore.Get<LoggingOptions>(LoggingOptionsName);
            options.ExcludedEntities = options.ExcludedEntities ?? Enumerable.Empty<string>();
            options.ExcludedCategories = options.ExcludedCategories ?? Enumerable.Empty<string>();
            options.ExcludedDomains = options.ExcludedDomains ?? Enumerable.Empty<string>();
            options.FullUrlEntities = options.FullUrlEntities ?? Enumerable.Empty<string>();
            options.FullUrlCategories = options.FullUrlCategories ?? Enumerable.Empty<string>();
            options.FullUrlDomains = options.FullUrlDomains ?? Enumerable.Empty<string>();
            return options;
        }

        public void UpdateLoggingSettings(LoggingOptions options)
        {
            SettingsStore.Set(LoggingOptionsName, options);
        }
    }
}
