/*
 * Holds search-related toggles plus the UserEntity items excluded from them.
 */
using System.Collections.Generic;

namespace LANDETRO.WebMonitor.UI.Areas.Settings.Models
{
    public class SearchEngineSettings
    {
        public bool IsSafeSearchEnabled { get; set; }

        public bool IsSearchMonitorEnabled { get; set; }

        public bool IsGoogleHttpsRedirectEnabled { get; set; }

        public IEnumerable<UserEntity> ExcludedEntities { get; set; }
    }
}
