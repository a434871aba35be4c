using System;
using System.Collections.Generic;
using LANDETRO.WebMonitor.UI.Services.Dal;

namespace LANDETRO.WebMonitor.UI.Services
{
    /// <summary>
    /// The gateway's filter rules (policies).
    /// </summary>
    public class FilterRuleSettingsService
    {
        /// <summary>
        /// The stored rules (their ids), in order.
        /// </summary>
        public IEnumerable<Guid> GetRulesInfo()
        {
            return Database.Query("SELECT Id FROM Policies ORDER BY Position", r => Guid.Parse(r.GetString(0)));
        }
    }
}
