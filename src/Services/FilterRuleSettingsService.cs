using System;
using System.Collections.Generic;
using System.Linq;
using LANDETRO.WebMonitor.UI.Common.Extensions;
using LANDETRO.WebMonitor.UI.Services.Dal;
using LANDETRO.WebMonitor.UI.Services.Models;
using Newtonsoft.Json;

namespace LANDETRO.WebMonitor.UI.Services
{
    /// <summary>
    /// The unified policies of the gateway (Manage > Policies), in the order the gateway applies
    /// them. Each is a row of table Policies of this service's kind: Position holds its place in
    /// the order, Data the rest of the policy as JSON. Another kind of unified policy (the remote
    /// agents' policies) uses the same store through the protected constructor.
    /// </summary>
    public class FilterRuleSettingsService
    {
        private static readonly JsonSerializerSettings JsonSettings = new JsonSerializerSettings { ObjectCreationHandling = ObjectCreationHandling.Replace };

        private readonly string kind;

        public FilterRuleSettingsService() : this("Local")
        {
        }

        /// <summary>
        /// A store of the policies whose Kind column holds the given value.
        /// </summary>
        protected FilterRuleSettingsService(string kind)
        {
            this.kind = kind;
        }

        /// <summary>
        /// Every policy in order, with what the policy list shows of it.
        /// </summary>
        public IEnumerable<Policy> GetRulesInfo()
        {
            return GetAllUnifiedPolicy().Select(p => new Policy
            {
                ID = p.ID,
                Name = p.Name,
                RuleType = p.RuleType,
                Enabled = p.Enabled,
                Expired = IsExpired(p),
                Order = p.Order
            }).ToList();
        }

        /// <summary>
        /// The policy with every part, or null when there is none with that ID. The edit warning
        /// is shown as the warning flags of its rule type say.
        /// </summary>
        public UnifiedPolicySettings GetUnifiedPolicy(Guid id)
        {
            var policy = Load("AND Id = @p1", id.ToString()).FirstOrDefault();
            if (policy != null)
            {
                var flags = new GeneralSettingsService().GetWarningModalShowFlags();
                switch (policy.RuleType)
                {
                    case RuleType.Default:
                        policy.ShowEditWarningModal = flags.ShowWarningForDefaultPolicy;
                        break;
                    case RuleType.AlwaysAllow:
                        policy.ShowEditWarningModal = flags.ShowWarningForWhitelist;
                        break;
                    case RuleType.AlwaysBlock:
                        policy.ShowEditWarningModal = flags.ShowWarningForBlacklist;
                        break;
                    case RuleType.Regular:
                        policy.ShowEditWarningModal = flags.ShowEditPolicyTutorial;
                        break;
                }
            }
            return policy;
        }

        /// <summary>
        /// Every policy with every part, in order.
        /// </summary>
        public IEnumerable<UnifiedPolicySettings> GetAllUnifiedPolicy()
        {
            return Load(string.Empty);
        }

        /// <summary>
        /// Every policy in order, summed up: how many sites, applications, files, users and
        /// exceptions it has, which limits and notifications it uses, and its schedule.
        /// </summary>
        public IEnumerable<PolicySummary> GetAllUnifiedPolicySummary()
        {
            return GetAllUnifiedPolicy().Select(p => new PolicySummary
            {
                ID = p.ID,
                Name = p.Name,
                RuleType = p.RuleType,
                Action = p.Action,
                Enabled = p.Enabled,
                IsExpired = IsExpired(p),
                LastModified = p.LastModified,
                Description = p.Description,
                Blocks = new PolicyBlocks
                {
                    Websites = Count(p.IncludedSites),
                    WebCategories = Count(p.IncludedWebCategories),
                    Apps = Count(p.IncludedApplications),
                    AppCategories = Count(p.IncludedApplicationsCategory),
                    Files = Count(p.IncludedFileTypes),
                    CustomFile = Count(p.IncludedCustomFileTypes),
                    FileCategories = Count(p.IncludedFileTypeCategories),
                    IsUrlScanningEnabled = p.UrlScanning,
                    IsRepIndexEnabled = p.Reputation != null,
                    IsAvScanningEnabled = p.AvScanning
                },
                AppliesTo = new PolicyAppliesTo { Users = Count(p.IncludedUsers), Groups = Count(p.IncludedGroups), Ips = Count(p.IncludedIPs) },
                Thresholds = new PolicyThresholds
                {
                    Bandwidth = p.BandwidthThreshold.ThresholdValue > 0,
                    Time = p.TimeThreshold.ThresholdValue > 0,
                    Hits = p.HitsNotificationInfo != null && p.HitsNotificationInfo.HitsCount > 0
                },
                Exceptions = new PolicyExceptions
                {
                    Urls = Count(p.ExcludedSites),
                    Apps = Count(p.ExcludedApplications),
                    Users = Count(p.ExcludedUsers),
                    Groups = Count(p.ExcludedGroups),
                    IPs = Count(p.ExcludedIPs)
                },
                Notify = new PolicyNotify
                {
                    Administrator = !string.IsNullOrEmpty(p.AdminNotificationInfo.Message),
                    User = !string.IsNullOrEmpty(p.BreacherNotificationInfo.Message)
                },
                ScheduleIntervals = p.ScheduleItems
            }).ToList();
        }

        /// <summary>
        /// Stores the policy under its ID. A policy not stored yet goes to the end of the order;
        /// a stored one keeps the place its Order gives.
        /// </summary>
        public void AddOrUpdateUnifiedPolicy(UnifiedPolicySettings policy)
        {
            string id = policy.ID.ToString();
            if (Database.Query("SELECT 1 FROM Policies WHERE Kind = @p0 AND Id = @p1", r => 1, kind, id).Any())
            {
                Database.Execute("UPDATE Policies SET Name = @p0, Position = @p1, Data = @p2 WHERE Kind = @p3 AND Id = @p4",
                    policy.Name, policy.Order, JsonConvert.SerializeObject(policy), kind, id);
            }
            else
            {
                policy.Order = Database.Query("SELECT COALESCE(MAX(Position) + 1, 0) FROM Policies WHERE Kind = @p0", r => Convert.ToInt32(r.GetValue(0)), kind).First();
                Database.Execute("INSERT INTO Policies (Id, Kind, Name, Position, Data) VALUES (@p0, @p1, @p2, @p3, @p4)",
                    id, kind, policy.Name, policy.Order, JsonConvert.SerializeObject(policy));
            }
        }

        public void DeleteUnifiedPolicy(Guid id)
        {
            Database.Execute("DELETE FROM Policies WHERE Kind = @p0 AND Id = @p1", kind, id.ToString());
        }

        /// <summary>
        /// True when the policy is the default policy (the one that applies when no other does).
        /// </summary>
        public bool IsDefaultPolicy(Guid id)
        {
            var policy = Load("AND Id = @p1", id.ToString()).FirstOrDefault();
            return policy != null && policy.RuleType == RuleType.Default;
        }

        public void UpdateUnifiedPolicyStatus(Guid id, bool enable)
        {
            var policy = Load("AND Id = @p1", id.ToString()).FirstOrDefault();
            if (policy != null)
            {
                policy.Enabled = enable;
                AddOrUpdateUnifiedPolicy(policy);
            }
        }

        /// <summary>
        /// Puts the policies in the order of the list: each one's Order becomes its index there.
        /// </summary>
        public void ReorderPolicies(List<Guid> orderedPolicyIds)
        {
            for (int i = 0; i < orderedPolicyIds.Count; i++)
            {
                Database.Execute("UPDATE Policies SET Position = @p0 WHERE Kind = @p1 AND Id = @p2", i, kind, orderedPolicyIds[i].ToString());
            }
        }

        /// <summary>
        /// Marks the policies as changed now, for the gateway to load them again.
        /// </summary>
        public void UpdatePoliciesTimeStamp()
        {
            SettingsStore.Set(kind + "PoliciesTimeStamp", DateTime.Now);
        }

        private List<UnifiedPolicySettings> Load(string condition, params object[] values)
        {
            return Database.Query("SELECT Data, Position FROM Policies WHERE Kind = @p0 " + condition + " ORDER BY Position", r =>
            {
                var policy = JsonConvert.DeserializeObject<UnifiedPolicySettings>(r.GetString(0), JsonSettings);
                policy.Order = r.GetInt32(1);
                return policy;
            }, new object[] { kind }.Concat(values).ToArray());
        }

        private static bool IsExpired(UnifiedPolicySettings policy)
        {
            return policy.ScheduleExpiry != null && policy.ScheduleExpiry.ExpireDateTime < DateTime.Now;
        }

        private static int Count(IEnumerable<string> items)
        {
            return items.IsNullOrEmpty() ? 0 : items.Count();
        }
    }
}
