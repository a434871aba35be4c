using System;
using LANDETRO.WebMonitor.UI.Services.Dal;

namespace LANDETRO.WebMonitor.UI.Services
{
    /// <summary>
    /// The gateway's filter rules (policies).
    /// </summary>
    public class FilterRuleSettingsService
    {
        /// <summary>
        /// Marks the policies changed, so that the gateway loads them again.
        /// </summary>
        public void UpdatePoliciesTimeStamp()
        {
            SettingsStore.Set("PoliciesTimeStamp", DateTime.UtcNow);
        }
    }
}
