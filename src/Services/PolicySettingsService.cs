/*
 * Reads and writes the Settings area's filtering policies, site lists and switches. Policies of
 * every PolicySettingType share the PolicySettings table: each row holds its kind, name, default
 * and enabled flags, position, an XML list of user strings and the policy object itself serialized
 * as XML in Data. Every typed getter and setter goes through LoadPolicy and SavePolicy. The
 * always-allowed and always-blocked lists share PolicyListEntries, where a null UserType marks a
 * site. Single switches, notification and engine options and the gateway rules are whole values
 * under string keys of SettingsStore, while engine on/off states go through
 * SecurityEnginesSettingsService.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using LANDETRO.WebMonitor.UI.Common.Settings;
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
            // UNION merges the names of both tables and drops duplicates, so a name found in both
            // appears once; the same parameter excludes the given ID from each half.
            return Database.Query("SELECT Name FROM PolicySettings WHERE Id <> @p0 UNION SELECT Name FROM Policies WHERE Id <> @p0", r => r.GetString(0), policyId.ToString());
        }

        /// <summary>
        /// The website categories, grouped.
        /// </summary>
        public IEnumerable<CategoryType> GetWebsiteContentCategories()
        {
            // Categories are loaded into a list with their group IDs; each group then takes the
            // categories whose GroupId matches its ID. A group with no categories gets an empty
            // list, and a category whose GroupId matches no group is left out.
            var categories = Database.Query("SELECT Id, Name, GroupId FROM Categories ORDER BY Name",
                r => new { Category = new CategorySubType { ID = r.GetInt32(0), Name = r.GetString(1) }, GroupId = r.GetInt32(2) });
            return Database.Query("SELECT Id, Name FROM CategoryGroups ORDER BY Name",
                r => new CategoryType { ID = r.GetInt32(0), Name = r.GetString(1) })
                .Select(g =>
                {
                    // Both queries sort by name, so members stay alphabetical within each group;
                    // ToList fixes the members now rather than filtering again on each
                    // enumeration.
                    g.Subtypes = categories.Where(c => c.GroupId == g.ID).Select(c => c.Category).ToList();
                    return g;
                }).ToList();
        }

        /// <summary>
        /// The policies of one kind, in their order; the default policy comes last.
        /// </summary>
        public IEnumerable<PolicyInfo> GetPolicies(PolicySettingType type)
        {
            // One NetworkService classifies every stored user string of every row, and
            // ToUserEntityType maps each result onto the list's entity types.
            var network = new NetworkService();
            // IsDefault sorts ascending, so rows stored as 0 come before the default row stored as
            // 1, and Position orders each part; a default at position 0 still comes after
            // non-defaults at 3 and 7.
            return Database.Query("SELECT Id, Name, IsDefault, Enabled, Position, Users FROM PolicySettings WHERE Type = @p0 ORDER BY IsDefault, Position",
                r => new PolicyInfo
                {
                    ID = Guid.Parse(r.GetString(0)),
                    Name = r.GetString(1),
                    Default = r.GetInt64(2) != 0,
                    Enabled = r.GetInt64(3) != 0,
                    Order = r.GetInt32(4),
                    ApplyPolicyTo = SettingsStore.FromXml<List<string>>(r.GetString(5))
                        .Select(u => new UserEntity { Value = u, EntityType = ToUserEntityType(network.GetPolicyUserType(u, false)) }).ToList()
                }, type.ToString());
        }

        /// <summary>
        /// Gives each policy the order at the same position of the second list.
        /// </summary>
        public void ReorderPolicies(PolicySettingType type, IEnumerable<Guid> policyIds, IEnumerable<int> order)
        {
            // Zip pairs by index and stops at the shorter sequence, so IDs [A, B, C] with order
            // [2, 0] set A to 2 and B to 0 and leave C as it was. Positions are written as given,
            // with no check for duplicates.
            foreach (var pair in policyIds.Zip(order, (id, position) => new { id, position }))
            {
                // The Type condition means an ID of another kind updates nothing.
                Database.Execute("UPDATE PolicySettings SET Position = @p0 WHERE Id = @p1 AND Type = @p2", pair.position, pair.id.ToString(), type.ToString());
            }
        }

        public void ChangePolicyState(PolicySettingType type, Guid policyId, bool enabled)
        {
            // Stored as 1 or 0, the form GetPolicies and LoadPolicy read back as nonzero.
            Database.Execute("UPDATE PolicySettings SET Enabled = @p0 WHERE Id = @p1 AND Type = @p2", enabled ? 1 : 0, policyId.ToString(), type.ToString());
        }

        public void RemovePolicy(PolicySettingType type, Guid policyId)
        {
            // Deletes only when both ID and kind match; the other rows keep their positions, and
            // since ordering only compares them, a gap left behind does no harm.
            Database.Execute("DELETE FROM PolicySettings WHERE Id = @p0 AND Type = @p1", policyId.ToString(), type.ToString());
        }

        public WebFilteringPolicy GetWebFilteringPolicy(Guid policyId)
        {
            // Enabled and Position come from the row's own columns and overwrite what the XML
            // holds, so switching and reordering from the list show in the returned object.
            return LoadPolicy<WebFilteringPolicy>(PolicySettingType.WebFiltering, policyId, (p, enabled, order) => { p.Enabled = enabled; p.Order = order; });
        }

        /// <summary>
        /// Adds (empty ID) or updates a web-filtering policy; cloned to remote filtering, the same
        /// policy, without its notifications, is also added or updated there under its ID.
        /// </summary>
        public void UpdateWebFilteringPolicy(WebFilteringPolicy policy, bool cloneToRemote)
        {
            // An empty ID marks a new policy; it gets a fresh one before saving, and the caller's
            // object keeps it, so the remote copy below takes the same ID.
            policy.ID = policy.ID == Guid.Empty ? Guid.NewGuid() : policy.ID;
            SavePolicy(PolicySettingType.WebFiltering, policy.ID, policy.Name, policy.Default, policy.Enabled, policy.ApplyPolicyTo, policy);
            if (cloneToRemote)
            {
                // Only the listed fields are copied. The copy shares the ID but is saved under
                // RemoteFiltering, so cloning again later updates that same remote row, and a new
                // remote row gets the next position of the remote list rather than this policy's.
                UpdateRemoteFilteringPolicy(new RemoteFilteringPolicy
                {
                    ID = policy.ID,
                    Name = policy.Name,
                    Default = policy.Default,
                    Enabled = policy.Enabled,
                    Schedule = policy.Schedule,
                    ApplyPolicyTo = policy.ApplyPolicyTo,
                    CategorySubTypes = policy.CategorySubTypes,
                    IncludedSites = policy.IncludedSites,
                    ExcludedSites = policy.ExcludedSites,
                    FilterOnReputation = policy.FilterOnReputation,
                    FilterOnReputationIndex = policy.FilterOnReputationIndex
                });
            }
        }

        public RemoteFilteringPolicy GetRemoteFilteringPolicy(Guid policyId)
        {
            // As for web filtering, Enabled and Position are taken from the row.
            return LoadPolicy<RemoteFilteringPolicy>(PolicySettingType.RemoteFiltering, policyId, (p, enabled, order) => { p.Enabled = enabled; p.Order = order; });
        }

        public void UpdateRemoteFilteringPolicy(RemoteFilteringPolicy policy)
        {
            policy.ID = policy.ID == Guid.Empty ? Guid.NewGuid() : policy.ID;
            SavePolicy(PolicySettingType.RemoteFiltering, policy.ID, policy.Name, policy.Default, policy.Enabled, policy.ApplyPolicyTo, policy);
        }

        public WebBrowsingPolicy GetWebBrosingPolicy(Guid policyId)
        {
            // Only Enabled is taken from the row; this kind's object gets no position from it.
            return LoadPolicy<WebBrowsingPolicy>(PolicySettingType.WebBrowsing, policyId, (p, enabled, order) => p.Enabled = enabled);
        }

        public void AddOrUpdateWebBrowsingPolicy(WebBrowsingPolicy policy)
        {
            policy.Id = policy.Id == Guid.Empty ? Guid.NewGuid() : policy.Id;
            // This kind always stores false as its default flag, and its users are reduced to
            // their Value strings for the Users column that GetPolicies classifies.
            SavePolicy(PolicySettingType.WebBrowsing, policy.Id, policy.Name, false, policy.Enabled, policy.Users.Select(u => u.Value), policy);
        }

        public InstantMessagingPolicy GetInstantMessagingPolicy(Guid policyId)
        {
            return LoadPolicy<InstantMessagingPolicy>(PolicySettingType.InstantMessaging, policyId, (p, enabled, order) => p.Enabled = enabled);
        }

        public void AddOrUpdateInstantMessagingPolicy(InstantMessagingPolicy policy)
        {
            policy.Id = policy.Id == Guid.Empty ? Guid.NewGuid() : policy.Id;
            // Unlike web browsing, the object's own IsDefault is stored.
            SavePolicy(PolicySettingType.InstantMessaging, policy.Id, policy.Name, policy.IsDefault, policy.Enabled, policy.Users.Select(u => u.Value), policy);
        }

        public StreamingMediaPolicy GetStreamingMediaPolicy(Guid policyId)
        {
            return LoadPolicy<StreamingMediaPolicy>(PolicySettingType.StreamingMedia, policyId, (p, enabled, order) => p.Enabled = enabled);
        }

        public void UpdateStreamingMediaPolicy(StreamingMediaPolicy policy)
        {
            policy.ID = policy.ID == Guid.Empty ? Guid.NewGuid() : policy.ID;
            SavePolicy(PolicySettingType.StreamingMedia, policy.ID, policy.Name, policy.Default, policy.Enabled, policy.ApplyPolicyTo, policy);
        }

        public DownloadPolicy GetDownloadControlPolicy(Guid policyId)
        {
            return LoadPolicy<DownloadPolicy>(PolicySettingType.DownloadPolicies, policyId, (p, enabled, order) => p.Enabled = enabled);
        }

        public void UpdateDowloadControlPolicy(DownloadPolicy policy)
        {
            policy.ID = policy.ID == Guid.Empty ? Guid.NewGuid() : policy.ID;
            SavePolicy(PolicySettingType.DownloadPolicies, policy.ID, policy.Name, policy.Default, policy.Enabled, policy.ApplyPolicyTo, policy);
        }

        public VirusScanningPolicy GetVirusScannigPolicy(Guid policyId)
        {
            return LoadPolicy<VirusScanningPolicy>(PolicySettingType.SecurityPolicy, policyId, (p, enabled, order) => p.Enabled = enabled);
        }

        public void UpdateVirusScanningPolicy(VirusScanningPolicy policy)
        {
            policy.ID = policy.ID == Guid.Empty ? Guid.NewGuid() : policy.ID;
            SavePolicy(PolicySettingType.SecurityPolicy, policy.ID, policy.Name, policy.Default, policy.Enabled, policy.ApplyPolicyTo, policy);
        }

        public WhitelistPolicy GetWhitelistPolicy()
        {
            // One read of the list serves both parts: sites are entries stored with a null
            // UserType, users the rest.
            var entries = ReadList("Whitelist");
            return new WhitelistPolicy { Sites = SitesOf(entries), Users = UsersOf(entries) };
        }

        /// <summary>
        /// Replaces the always-allowed list.
        /// </summary>
        public void SetWhitelistPolicy(WhitelistPolicy policy)
        {
            // WriteList deletes the whole Whitelist and inserts the given entries, so entries not
            // passed are gone.
            WriteList("Whitelist", policy.Sites, policy.Users);
        }

        public BlacklistPolicy GetBlacklistPolicy()
        {
            var entries = ReadList("Blacklist");
            return new BlacklistPolicy { Sites = SitesOf(entries), Users = UsersOf(entries) };
        }

        /// <summary>
        /// Replaces the always-blocked list.
        /// </summary>
        public void SetBlacklistPolicy(BlacklistPolicy policy)
        {
            WriteList("Blacklist", policy.Sites, policy.Users);
        }

        public TemporaryWhitelistPolicy GetTemporaryWhitelistPolicy()
        {
            // UserType is parsed back to PolicyUserType by name, and EndTime from the pattern
            // SetTemporaryWhitelistPolicy writes; Site may be null.
            return new TemporaryWhitelistPolicy
            {
                Entries = Database.Query("SELECT UserType, UserValue, Site, EndTime FROM TemporaryWhitelist ORDER BY Id",
                    r => new TemporaryWhitelistPolicyEntry
                    {
                        User = new PolicyUser { Type = (PolicyUserType)Enum.Parse(typeof(PolicyUserType), r.GetString(0)), Value = r.GetString(1) },
                        Site = r.IsDBNull(2) ? null : r.GetString(2),
                        EndTime = DateTime.Parse(r.GetString(3), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind)
                    })
            };
        }

        /// <summary>
        /// Replaces the temporary allowances.
        /// </summary>
        public void SetTemporaryWhitelistPolicy(TemporaryWhitelistPolicy policy)
        {
            // The entries are materialized before the table is emptied, so a lazily built sequence
            // is enumerated in full before any row is deleted.
            var entries = policy.Entries.ToList();
            Database.Execute("DELETE FROM TemporaryWhitelist");
            foreach (var entry in entries)
            {
                // The "s" pattern (yyyy-MM-ddTHH:mm:ss) carries no time zone, so RoundtripKind
                // reads the time back as Unspecified.
                Database.Execute("INSERT INTO TemporaryWhitelist (UserType, UserValue, Site, EndTime) VALUES (@p0, @p1, @p2, @p3)",
                    UserTypeName(entry.User), entry.User.Value, entry.Site, entry.EndTime.ToString("s", CultureInfo.InvariantCulture));
            }
        }

        public bool GetSafeSearchState()
        {
            // Each switch is a single bool under its own SettingsStore key.
            return SettingsStore.Get<bool>("SafeSearchState");
        }

        public void SetSafeSearchState(bool enabled)
        {
            SettingsStore.Set("SafeSearchState", enabled);
        }

        public bool GetSearchTermsMonitoringState()
        {
            return SettingsStore.Get<bool>("SearchTermsMonitoringState");
        }

        public void SetSearchTermsMonitoringState(bool enabled)
        {
            SettingsStore.Set("SearchTermsMonitoringState", enabled);
        }

        /// <summary>
        /// Users and addresses whose search terms are not logged.
        /// </summary>
        public IEnumerable<SettingsUser> GetSearchTermsMonitoringExcludedUsers()
        {
            return SettingsStore.Get<List<SettingsUser>>("SearchTermsMonitoringExcludedUsers");
        }

        public void SetSearchTermsMonitoringExcludedUsers(IEnumerable<SettingsUser> users)
        {
            // ToList stores a concrete List, the same type the getter asks SettingsStore for.
            SettingsStore.Set("SearchTermsMonitoringExcludedUsers", users.ToList());
        }

        public bool GetAntiphishingState()
        {
            // A new SecurityEnginesSettingsService is made on each call; nothing is kept between
            // calls.
            return new SecurityEnginesSettingsService().GetState(EngineType.AntiPhishing);
        }

        public void SetAntiphishingState(bool enabled)
        {
            new SecurityEnginesSettingsService().SetState(EngineType.AntiPhishing, enabled);
        }

        public bool GetThreatTrackState()
        {
            return new SecurityEnginesSettingsService().GetState(EngineType.ThreatTrack);
        }

        public void SetThreatTrackState(bool enabled)
        {
            new SecurityEnginesSettingsService().SetState(EngineType.ThreatTrack, enabled);
        }

        /// <summary>
        /// Whether the antivirus engine scans downloads (its number is its EngineType's).
        /// </summary>
        public bool GetAVState(AntivirusEngine engine)
        {
            // The cast carries the enum's number: Kaspersky, value 2, is asked about as the
            // EngineType numbered 2, so changing the order of either enum changes which engine is
            // read.
            return new SecurityEnginesSettingsService().GetState((EngineType)engine);
        }

        public void SetAVState(AntivirusEngine engine, bool enabled)
        {
            new SecurityEnginesSettingsService().SetState((EngineType)engine, enabled);
        }

        public AntivirusScanningEngineOptions GetKasperskySecurityDetails()
        {
            // Options are stored and returned whole under one key.
            return SettingsStore.Get<AntivirusScanningEngineOptions>("KasperskySecurityDetails");
        }

        public void SetKasperskySecurityDetails(AntivirusScanningEngineOptions options)
        {
            SettingsStore.Set("KasperskySecurityDetails", options);
        }

        public PolicyViolationNotificationData GetAntiphishingNotifications()
        {
            // Each engine's notifications have their own key; the two are not shared.
            return SettingsStore.Get<PolicyViolationNotificationData>("AntiphishingNotifications");
        }

        public void SetAntiphishingNotifications(PolicyViolationNotificationData notifications)
        {
            SettingsStore.Set("AntiphishingNotifications", notifications);
        }

        public PolicyViolationNotificationData GetThreatTrackNotifications()
        {
            return SettingsStore.Get<PolicyViolationNotificationData>("ThreatTrackNotifications");
        }

        public void SetThreatTrackNotifications(PolicyViolationNotificationData notifications)
        {
            SettingsStore.Set("ThreatTrackNotifications", notifications);
        }

        /// <summary>
        /// The website categories, not grouped.
        /// </summary>
        public IEnumerable<CategorySubType> GetWebsiteCategories()
        {
            // The same Categories rows and order as the grouped form, without GroupId.
            return Database.Query("SELECT Id, Name FROM Categories ORDER BY Name", r => new CategorySubType { ID = r.GetInt32(0), Name = r.GetString(1) });
        }

        /// <summary>
        /// The website categories, grouped.
        /// </summary>
        public IEnumerable<CategoryType> GetCategoryTypes()
        {
            // Each call runs both category queries again.
            return GetWebsiteContentCategories();
        }

        /// <summary>
        /// The file types, grouped.
        /// </summary>
        public IEnumerable<FileTypeCategory> GetFileTypeCategories()
        {
            // File types follow the categories' pattern: loaded once, then assigned to their
            // category by CategoryId; Description may be null.
            var fileTypes = Database.Query("SELECT Id, Name, Description, ContentType, CategoryId FROM FileTypes ORDER BY Name",
                r => new { FileType = new FileType { ID = r.GetInt32(0), Name = r.GetString(1), Description = r.IsDBNull(2) ? null : r.GetString(2), ContentType = r.GetString(3) }, CategoryId = r.GetInt32(4) });
            return Database.Query("SELECT Id, Name FROM FileTypeCategories ORDER BY Name", r => new FileTypeCategory { ID = r.GetInt32(0), Name = r.GetString(1) })
                .Select(c =>
                {
                    c.FileTypes = fileTypes.Where(t => t.CategoryId == c.ID).Select(t => t.FileType).ToList();
                    return c;
                }).ToList();
        }

        private static T LoadPolicy<T>(PolicySettingType type, Guid policyId, Action<T, bool, int> applyState)
        {
            // Single throws when no row has this ID and kind, so an ID of another kind or a
            // removed policy fails here rather than giving null.
            var row = Database.Query("SELECT Data, Enabled, Position FROM PolicySettings WHERE Id = @p0 AND Type = @p1",
                r => new { Data = r.GetString(0), Enabled = r.GetInt64(1) != 0, Position = r.GetInt32(2) }, policyId.ToString(), type.ToString()).Single();
            // The XML in Data is turned back into T; applyState then copies the row's switches
            // onto it.
            var policy = SettingsStore.FromXml<T>(row.Data);
            applyState(policy, row.Enabled, row.Position);
            return policy;
        }

        /// <summary>
        /// Updates the policy in place, or adds it at the end of its kind's list.
        /// </summary>
        private static void SavePolicy<T>(PolicySettingType type, Guid policyId, string name, bool isDefault, bool enabled, IEnumerable<string> users, T policy)
        {
            // One parameter array serves both statements, so @p0 to @p6 mean the same in the
            // UPDATE and the INSERT; null users are stored as an empty list.
            var values = new object[] { policyId.ToString(), type.ToString(), name, enabled ? 1 : 0, isDefault ? 1 : 0,
                SettingsStore.ToXml((users ?? Enumerable.Empty<string>()).ToList()), SettingsStore.ToXml(policy) };
            // The UPDATE leaves Position alone, so editing a policy keeps its place; zero affected
            // rows means no policy of this ID and kind exists yet.
            if (Database.Execute("UPDATE PolicySettings SET Name = @p2, Enabled = @p3, IsDefault = @p4, Users = @p5, Data = @p6 WHERE Id = @p0 AND Type = @p1", values) == 0)
            {
                // MAX without GROUP BY always yields one row, so the insert happens even for an
                // empty kind: positions 0, 1 and 4 give the new policy 5, and no rows give NULL,
                // which COALESCE turns into 0.
                Database.Execute("INSERT INTO PolicySettings (Id, Type, Name, Position, Enabled, IsDefault, Users, Data) " +
                                 "SELECT @p0, @p1, @p2, COALESCE(MAX(Position) + 1, 0), @p3, @p4, @p5, @p6 FROM PolicySettings WHERE Type = @p1", values);
            }
        }

        private static UserEntityType ToUserEntityType(PolicyUserType type)
        {
            // Ip and IpRange both become IPAddressRange; any type not named here, Username and Ip4
            // among them, becomes Unknown.
            if (type == PolicyUserType.User)
                return UserEntityType.DomainUser;
            if (type == PolicyUserType.Group)
                return UserEntityType.ADGroup;
            if (type == PolicyUserType.Ip || type == PolicyUserType.IpRange)
                return UserEntityType.IPAddressRange;
            return UserEntityType.Unknown;
        }

        /// <summary>
        /// The PolicyUserType name stored for an entry: Username, Ip4 or Ip6 for users and single
        /// addresses.
        /// </summary>
        private static string UserTypeName(PolicyUser user)
        {
            if (user.Type == PolicyUserType.Username)
                return "Username";
            if (user.Type == PolicyUserType.Ip4)
                return user.Value.Contains(":") ? "Ip6" : "Ip4";
            // Other types are stored by their enum name, the form Enum.Parse reads back.
            return user.Type.ToString();
        }

        private static List<KeyValuePair<string, string>> ReadList(string list)
        {
            // rowid gives insertion order, which WriteList makes sites first, then users, each in
            // the order given.
            return Database.Query("SELECT UserType, Value FROM PolicyListEntries WHERE List = @p0 ORDER BY rowid",
                r => new KeyValuePair<string, string>(r.IsDBNull(0) ? null : r.GetString(0), r.GetString(1)), list);
        }

        private static IEnumerable<string> SitesOf(IEnumerable<KeyValuePair<string, string>> entries)
        {
            // A null UserType is how a site is told apart from a user.
            return entries.Where(e => e.Key == null).Select(e => e.Value).ToList();
        }

        private static IEnumerable<PolicyUser> UsersOf(IEnumerable<KeyValuePair<string, string>> entries)
        {
            // Enum.Parse throws on a stored name that PolicyUserType lacks.
            return entries.Where(e => e.Key != null)
                .Select(e => new PolicyUser { Type = (PolicyUserType)Enum.Parse(typeof(PolicyUserType), e.Key), Value = e.Value }).ToList();
        }

        private static void WriteList(string list, IEnumerable<string> sites, IEnumerable<PolicyUser> users)
        {
            // Both inputs are materialized before any row is deleted.
            var siteList = sites.ToList();
            var userList = users.ToList();
            // Only this list's rows are removed; the other list's entries stay.
            Database.Execute("DELETE FROM PolicyListEntries WHERE List = @p0", list);
            foreach (var site in siteList)
            {
                // NULL in UserType marks a site for SitesOf.
                Database.Execute("INSERT INTO PolicyListEntries (List, UserType, Value) VALUES (@p0, NULL, @p1)", list, site);
            }
            foreach (var user in userList)
            {
                Database.Execute("INSERT INTO PolicyListEntries (List, UserType, Value) VALUES (@p0, @p1, @p2)", list, UserTypeName(user), user.Value);
            }
        }

        /// <summary>
        /// The gateway's filter rules, in order.
        /// </summary>
        public GatewayPolicies GetGatewayPolicies()
        {
            // The whole rule list is one stored value; its List order is the rule order.
            return SettingsStore.Get<GatewayPolicies>("GatewayPolicies");
        }

        /// <summary>
        /// Stores the whole ordered list of gateway filter rules.
        /// </summary>
        public void UpdateGatewayPolicies(GatewayPolicies policies)
        {
            // The stored list is replaced whole, so changing one rule means reading the list,
            // changing it and writing all of it back.
            SettingsStore.Set("GatewayPolicies", policies);
        }
    }
}
