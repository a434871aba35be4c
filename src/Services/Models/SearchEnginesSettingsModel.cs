using System.Collections.Generic;

namespace LANDETRO.WebMonitor.UI.Services.Models
{
    /// <summary>
    /// Search-engine options: safe search, search-term monitoring, the redirect of Google searches
    /// away from HTTPS, and who is left out of them.
    /// </summary>
    public class SearchEnginesSettingsModel
    {
        public bool IsSafeSearchEnabled { get; set; }
        public bool IsSearchMonitorEnabled { get; set; }
        public bool IsGoogleHttpsRedirectEnabled { get; set; }
        public IEnumerable<SettingsUserEntity> ExcludedEntities { get; set; }
    }

    /// <summary>
    /// A user, group or address of a settings list.
    /// </summary>
    public class SettingsUserEntity
    {
        public string Value { get; set; }
        public UserType EntityType { get; set; }
    }

    /// <summary>
    /// Kind of a settings list entry; names match Areas.Settings.Models.UserEntityType.
    /// </summary>
    public enum UserType
    {
        User,
        Group,
        IpOrIpRange
    }
}
