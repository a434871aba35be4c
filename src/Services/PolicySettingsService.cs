using System;
using System.Collections.Generic;
using System.Linq;
using LANDETRO.WebMonitor.UI.Services.Dal;
using LANDETRO.WebMonitor.UI.Services.Models;
using LANDETRO.WebMonitor.UI.Services.PolicySettings;

namespace LANDETRO.WebMonitor.UI.Services
{
    /// <summary>
    /// The filtering policies and the website categories they use.
    /// </summary>
    public class PolicySettingsService
    {
        /// <summary>
        /// Names of every policy but the given one.
        /// </summary>
        public IEnumerable<string> GetOtherPolicyNames(Guid policyId)
        {
            return Database.Query("SELECT Name FROM Policies WHERE Id <> @p0", r => r.GetString(0), policyId.ToString());
        }

        /// <summary>
        /// The website categories, grouped.
        /// </summary>
        public IEnumerable<CategoryType> GetWebsiteContentCategories()
        {
            var categories = Database.Query("SELECT Id, Name, GroupId FROM Categories ORDER BY Name",
                r => new { Category = new CategorySubType { ID = r.GetInt32(0), Name = r.GetString(1) }, GroupId = r.GetInt32(2) });
            return Database.Query("SELECT Id, Name FROM CategoryGroups ORDER BY Name",
                r => new CategoryType { ID = r.GetInt32(0), Name = r.GetString(1) })
                .Select(g =>
                {
                    g.Subtypes = categories.Where(c => c.GroupId == g.ID).Select(c => c.Category).ToList();
                    return g;
                }).ToList();
        }

        /// <summary>
        /// The gateway's filter rules, in order.
        /// </summary>
        public GatewayPolicies GetGatewayPolicies()
        {
            return SettingsStore.Get<GatewayPolicies>("GatewayPolicies");
        }

        /// <summary>
        /// Stores the whole ordered list of gateway filter rules.
        /// </summary>
        public void UpdateGatewayPolicies(GatewayPolicies policies)
        {
            SettingsStore.Set("GatewayPolicies", policies);
        }
    }
}
