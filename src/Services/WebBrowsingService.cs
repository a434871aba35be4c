using System.Collections.Generic;
using System.Linq;
using LANDETRO.WebMonitor.UI.Common.Extensions;
using LANDETRO.WebMonitor.UI.Services.Dal;
using LANDETRO.WebMonitor.UI.Services.DataProvider;
using LANDETRO.WebMonitor.UI.Services.Models;

namespace LANDETRO.WebMonitor.UI.Services
{
    /// <summary>
    /// Web browsing quotas of the users: what each user has used of the time and bandwidth limits
    /// of the policies (table QuotaUse, the policies' own definitions in table Policies, or in
    /// PolicySettings for the Settings area's web-browsing policies).
    /// </summary>
    public class WebBrowsingService
    {
        private const string Tables = " FROM QuotaUse q JOIN Users u ON u.Id = q.UserId JOIN (SELECT Id, Name FROM Policies UNION SELECT Id, Name FROM PolicySettings) p ON p.Id = q.PolicyId";

        /// <summary>
        /// The filter's page of quotas by user and policy, sorted on its column (user, policy,
        /// threshold type, limit or use), each with its policy's details.
        /// </summary>
        public IEnumerable<QuotaItem> GetQuotaItems(Filter filter)
        {
            var values = new List<object>();
            string column;
            switch (filter.SortColumn)
            {
                case SortColumn.PolicyName:
                    column = "p.Name";
                    break;
                case SortColumn.ThresholdType:
                    column = "q.ThresholdType";
                    break;
                case SortColumn.Threshold:
                    column = "q.Threshold";
                    break;
                case SortColumn.CurrentThreshold:
                    column = "q.Used";
                    break;
                default:
                    column = "u.Name";
                    break;
            }
            string sql = "SELECT u.Name, q.PolicyId, p.Name, q.ThresholdType, q.Threshold, q.Used" + Tables + " WHERE " + Where(filter, values) +
                         " ORDER BY " + column + (filter.SortOrder == SortOrder.Ascending ? " ASC" : " DESC") + ", u.Name, p.Name" + TrafficQuery.Page(filter, values);
            var items = Database.Query(sql, r => new QuotaItem
            {
                User = r.GetString(0),
                PolicyId = r.GetString(1),
                PolicyName = r.GetString(2),
                ThresholdType = (ThresholdType)r.GetInt32(3),
                Threshold = r.GetDouble(4),
                CurrentThreshold = r.GetDouble(5)
            }, values.ToArray());

            var policies = new FilterRuleSettingsService().GetAllUnifiedPolicy().Concat(new RemoteRulesSettingsService().GetAllUnifiedPolicy())
                                                          .ToDictionary(p => p.ID.ToString());
            // A Settings web-browsing policy limits one threshold type in its own period.
            var settings = new PolicySettingsService();
            foreach (var info in settings.GetPolicies(PolicySettings.PolicySettingType.WebBrowsing))
            {
                var browsing = settings.GetWebBrosingPolicy(info.ID);
                var period = (TimeIntervalType)browsing.LimitPeriod;
                policies[info.ID.ToString()] = new UnifiedPolicySettings
                {
                    Enabled = info.Enabled, Order = info.Order, IncludedWebCategories = browsing.LimitedCategories.Select(c => c.Name).ToList(),
                    ExcludedSites = browsing.ExcludedSites, TimeThreshold = { TimeScale = period }, BandwidthThreshold = { TimeScale = period }
                };
            }
            foreach (var item in items)
            {
                var policy = policies[item.PolicyId];
                item.QuotaStatisticsTip = new QuotaStatiscticsMessage
                {
                    LimitPer = item.ThresholdType == ThresholdType.Time ? policy.TimeThreshold.TimeScale : policy.BandwidthThreshold.TimeScale,
                    LimitedCategories = policy.IncludedWebCategories ?? Enumerable.Empty<string>(),
                    ExcludedWebsites = policy.ExcludedSites ?? Enumerable.Empty<string>(),
                    isActive = policy.Enabled,
                    Order = policy.Order
                };
            }
            return items;
        }

        /// <summary>
        /// The number of quotas the filter selects.
        /// </summary>
        public int GetQuotaItemsCount(Filter filter)
        {
            var values = new List<object>();
            return Database.Query("SELECT COUNT(*)" + Tables + " WHERE " + Where(filter, values), r => r.GetInt32(0), values.ToArray())[0];
        }

        /// <summary>
        /// The quota policies in use by threshold type (Name: Time or Bandwidth, the drill-down
        /// value): how many limit surf time, how many bandwidth; the filter's page, sorted.
        /// </summary>
        public IEnumerable<QuotaFilterItem> GetQuotaFilterItems(Filter filter)
        {
            var values = new List<object>();
            var items = Database.Query("SELECT q.ThresholdType, COUNT(DISTINCT q.PolicyId)" + Tables + " WHERE " + Where(filter, values) + " GROUP BY q.ThresholdType",
                r => new QuotaFilterItem
                {
                    Name = ((ThresholdType)r.GetInt32(0)).ToString(),
                    Time = r.GetInt32(0) == (int)ThresholdType.Time ? r.GetInt32(1) : 0,
                    Bandwidth = r.GetInt32(0) == (int)ThresholdType.Bandwidth ? r.GetInt32(1) : 0
                }, values.ToArray());

            IEnumerable<QuotaFilterItem> sorted;
            switch (filter.SortColumn)
            {
                case SortColumn.Time:
                    sorted = items.OrderBy(i => i.Time);
                    break;
                case SortColumn.Bandwidth:
                    sorted = items.OrderBy(i => i.Bandwidth);
                    break;
                default:
                    sorted = items.OrderBy(i => i.Name);
                    break;
            }
            if (filter.SortOrder != SortOrder.Ascending)
            {
                sorted = sorted.Reverse();
            }
            if (filter.PageInfo != null && filter.PageInfo.PageSize > 0)
            {
                sorted = sorted.Skip((filter.PageInfo.Page - 1) * filter.PageInfo.PageSize).Take(filter.PageInfo.PageSize);
            }
            return sorted.ToList();
        }

        /// <summary>
        /// The number of threshold types with quotas in use.
        /// </summary>
        public int GetQuotaFilterItemsCount(Filter filter)
        {
            var values = new List<object>();
            return Database.Query("SELECT COUNT(DISTINCT q.ThresholdType)" + Tables + " WHERE " + Where(filter, values), r => r.GetInt32(0), values.ToArray())[0];
        }

        /// <summary>
        /// Sets to zero what the user has used of the quotas of the policy.
        /// </summary>
        public void ResetWebBrowsingData(string policyName, string user)
        {
            Database.Execute("UPDATE QuotaUse SET Used = 0 WHERE PolicyId IN (SELECT Id FROM Policies WHERE Name = @p0 UNION SELECT Id FROM PolicySettings WHERE Name = @p0) " +
                             "AND (@p1 = '' OR UserId IN (SELECT Id FROM Users WHERE Name = @p1))", policyName, user);
        }

        /// <summary>
        /// Sets to zero what every user has used of every quota.
        /// </summary>
        public void ResetAllWebBrowsingData()
        {
            Database.Execute("UPDATE QuotaUse SET Used = 0");
        }

        /// <summary>
        /// Quotas of the users the viewer may see, of the drill-down's user and threshold type,
        /// whose user or policy name holds the search text.
        /// </summary>
        private static string Where(Filter filter, List<object> values)
        {
            string sql = "1 = 1";
            if (!filter.ViewDataForUsers.IsNullOrEmpty())
            {
                sql += " AND q.UserId IN (" + string.Join(", ", filter.ViewDataForUsers.Select(id => TrafficQuery.Add(values, id))) + ")";
            }
            if (filter.UserId != 0)
            {
                sql += " AND q.UserId = " + TrafficQuery.Add(values, filter.UserId);
            }
            if (!string.IsNullOrEmpty(filter.Username))
            {
                sql += " AND u.Name = " + TrafficQuery.Add(values, filter.Username) + " COLLATE NOCASE";
            }
            if (filter.ThresholdTypeId != 0)
            {
                sql += " AND q.ThresholdType = " + TrafficQuery.Add(values, filter.ThresholdTypeId);
            }
            if (!string.IsNullOrEmpty(filter.Name))
            {
                string text = TrafficQuery.Add(values, "%" + filter.Name + "%");
                sql += " AND (u.Name LIKE " + text + " OR p.Name LIKE " + text + ")";
            }
            return sql;
        }
    }
}
