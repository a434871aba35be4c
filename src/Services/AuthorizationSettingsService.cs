using System;
using System.Collections.Generic;
using System.Linq;
using LANDETRO.WebMonitor.UI.Services.Dal;
using LANDETRO.WebMonitor.UI.Services.Models;
using Stubs.Servers;

namespace LANDETRO.WebMonitor.UI.Services
{
    /// <summary>
    /// The console's access rules as the Access Control page edits them.
    /// </summary>
    public class AuthorizationSettingsService
    {
        private const string AuthenticationStateName = "AuthenticationState";

        /// <summary>
        /// Every rule, enabled or not, by name.
        /// </summary>
        public IEnumerable<AuthorizationRuleSettings> GetAuthorizationRulesSettings()
        {
            return Database.Query("SELECT Enabled, Data FROM AuthorizationRules ORDER BY Name", ReadRule);
        }

        public AuthorizationRuleSettings GetAuthorizationRule(Guid ruleId)
        {
            return Database.Query("SELECT Enabled, Data FROM AuthorizationRules WHERE Id = @p0", ReadRule, ruleId.ToString()).Single();
        }

        /// <summary>
        /// Stores a new rule under its Id; the accounts it names get their SIDs from the directory
        /// (an address has none).
        /// </summary>
        public void AddAuthorizationRule(AuthorizationRuleSettings rule)
        {
            ResolveSids(rule);
            Database.Execute("INSERT INTO AuthorizationRules (Id, Name, Enabled, Data) VALUES (@p0, @p1, @p2, @p3)",
                             rule.Id.ToString(), rule.Name, rule.Enabled ? 1 : 0, SettingsStore.ToXml(rule));
        }

        /// <summary>
        /// Replaces the stored rule of the same Id.
        /// </summary>
        public void UpdateAuthorizationRule(AuthorizationRuleSettings rule)
        {
            ResolveSids(rule);
            Database.Execute("UPDATE AuthorizationRules SET Name = @p1, Enabled = @p2, Data = @p3 WHERE Id = @p0",
                             rule.Id.ToString(), rule.Name, rule.Enabled ? 1 : 0, SettingsStore.ToXml(rule));
        }

        public void RemoveAuthorizationRule(Guid ruleId)
        {
            Database.Execute("DELETE FROM AuthorizationRules WHERE Id = @p0", ruleId.ToString());
        }

        public void SetAuthorizationRuleState(Guid ruleId, bool enabled)
        {
            Database.Execute("UPDATE AuthorizationRules SET Enabled = @p1 WHERE Id = @p0", ruleId.ToString(), enabled ? 1 : 0);
        }

        /// <summary>
        /// The Access Control page's authentication switch.
        /// </summary>
        public bool GetAuthenticationState()
        {
            return SettingsStore.Get<bool>(AuthenticationStateName);
        }

        public void SetAuthenticationState(bool enabled)
        {
            SettingsStore.Set(AuthenticationStateName, enabled);
        }

        private static AuthorizationRuleSettings ReadRule(System.Data.IDataRecord record)
        {
            var rule = SettingsStore.FromXml<AuthorizationRuleSettings>(record.GetString(1));
            rule.Enabled = record.GetInt32(0) != 0;
            return rule;
        }

        private static void ResolveSids(AuthorizationRuleSettings rule)
        {
            foreach (var account in (rule.ApplyTo ?? Enumerable.Empty<WindowsAccount>()).Concat(rule.ViewDataFor ?? Enumerable.Empty<WindowsAccount>()))
            {
                var found = DirectoryServer.Find(account.Name);
                account.Sid = found == null ? null : found.Sid;
            }
        }
    }
}
