using System;
using System.Collections.Generic;
using System.Linq;
using LANDETRO.WebMonitor.UI.Services.Dal;
using LANDETRO.WebMonitor.UI.Services.Models;
using Stubs.Servers;

namespace LANDETRO.WebMonitor.UI.Services
{
    /// <summary>
    /// Decides what a signed-in account may do, from the stored access rules.
    /// </summary>
    public class AuthorizationService
    {
        /// <summary>
        /// The rights of the account. With no enabled rule stored, access control is not set up
        /// and every account has full access; otherwise an account has the rights of the rules
        /// that name it, one of its groups or the address its request comes from, and sees the
        /// data of the users those rules name (no user named: all users).
        /// </summary>
        public AuthorizationRule GetAuthorizationData(LoginUserIdentity identity)
        {
            var rules = Database.Query("SELECT Data FROM AuthorizationRules WHERE Enabled = 1",
                                       r => SettingsStore.FromXml<AuthorizationRuleSettings>(r.GetString(0)));
            if (!rules.Any())
            {
                return new AuthorizationRule
                {
                    AuthorizationAccess = new AuthorizationAccess
                    {
                        ViewDashboards = true, ViewReports = true, EditReports = true, ViewSettings = true,
                        ViewQuarantine = true, ViewRealTimeTraffic = true, ViewQuotas = true
                    },
                    ViewDataForUsers = Enumerable.Empty<long>()
                };
            }

            var sids = new HashSet<string>(DirectoryServer.GroupsOf(identity.Name).Select(g => g.Sid), StringComparer.OrdinalIgnoreCase);
            sids.Add(identity.Sid);
            var matching = rules.Where(rule => rule.ApplyTo != null && rule.ApplyTo.Any(a => sids.Contains(a.Sid) || a.Name == identity.IPAddress)).ToList();

            var access = new AuthorizationAccess
            {
                ViewDashboards = matching.Any(m => m.AuthorizationAccess.ViewDashboards),
                ViewReports = matching.Any(m => m.AuthorizationAccess.ViewReports),
                EditReports = matching.Any(m => m.AuthorizationAccess.EditReports),
                ViewSettings = matching.Any(m => m.AuthorizationAccess.ViewSettings),
                ViewQuarantine = matching.Any(m => m.AuthorizationAccess.ViewQuarantine),
                ViewRealTimeTraffic = matching.Any(m => m.AuthorizationAccess.ViewRealTimeTraffic),
                ViewQuotas = matching.Any(m => m.AuthorizationAccess.ViewQuotas)
            };
            var viewDataFor = matching.Where(m => m.ViewDataFor != null).SelectMany(m => m.ViewDataFor).ToList();
            var userIds = viewDataFor.SelectMany(account => Database.Query("SELECT Id FROM Users WHERE Sid = @p0 OR Name = @p1",
                                                                           r => r.GetInt64(0), account.Sid, account.Name))
                                     .Distinct().ToList();
            return new AuthorizationRule { AuthorizationAccess = access, ViewDataForUsers = userIds };
        }
    }
}
