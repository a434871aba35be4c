using System.Collections.Generic;
using LANDETRO.WebMonitor.UI.Services.Dal;
using LANDETRO.WebMonitor.UI.Services.Models;

namespace LANDETRO.WebMonitor.UI.Services
{
    /// <summary>
    /// The console's access rules as the Access Control page edits them.
    /// </summary>
    public class AuthorizationSettingsService
    {
        /// <summary>
        /// Every stored access rule, by name.
        /// </summary>
        public IEnumerable<AuthorizationRuleSettings> GetAuthorizationRulesSettings()
        {
            return Database.Query("SELECT Data FROM AuthorizationRules ORDER BY Name",
                                  r => SettingsStore.FromXml<AuthorizationRuleSettings>(r.GetString(0)));
        }
    }
}
