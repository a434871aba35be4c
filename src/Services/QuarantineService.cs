using System;
using System.Collections.Generic;
using System.Linq;
using LANDETRO.WebMonitor.UI.Services.Dal;
using LANDETRO.WebMonitor.UI.Services.DataProvider;
using LANDETRO.WebMonitor.UI.Services.Models;

namespace LANDETRO.WebMonitor.UI.Services
{
    /// <summary>
    /// Downloads held back by the gateway's scanners (table Quarantine): those still held are
    /// listed, counted, approved until a date or deleted.
    /// </summary>
    public class QuarantineService
    {
        private const string Tables = " FROM Quarantine q LEFT JOIN Users u ON u.Id = q.UserId LEFT JOIN LoggedPolicies p ON p.Id = q.PolicyId";

        /// <summary>
        /// The filter's page of held items, sorted on its column (date, address, URL or policy type).
        /// </summary>
        public IEnumerable<QuarantineItem> GetQuarantineItems(Filter filter)
        {
            var values = new List<object>();
            string column;
            switch (filter.SortColumn)
            {
                case SortColumn.QuarantineIp:
                    column = "q.Ip";
                    break;
                case SortColumn.QuarantineUrl:
                    column = "q.Url";
                    break;
                case SortColumn.QuarantinePolicyType:
                    column = "p.Type";
                    break;
                default:
                    column = "q.Time";
                    break;
            }
            string sql = "SELECT q.Id, q.Ip, u.Name, q.Url, p.Type, q.Time" + Tables + " WHERE " + Where(filter, values, "q.Url", "q.Ip", "u.Name") +
                         " ORDER BY " + column + Direction(filter) + ", q.Id" + TrafficQuery.Page(filter, values);
            return Database.Query(sql, r => new QuarantineItem
            {
                Id = r.GetInt32(0),
                IP = r.IsDBNull(1) ? null : r.GetString(1),
                UserName = r.IsDBNull(2) ? null : r.GetString(2),
                Url = r.GetString(3),
                PolicyType = r.IsDBNull(4) ? 0 : (PolicyType)r.GetInt32(4),
                InsertionDate = r.GetDateTime(5)
            }, values.ToArray());
        }

        /// <summary>
        /// The number of held items the filter selects.
        /// </summary>
        public int GetQuarantineItemsCount(Filter filter)
        {
            var values = new List<object>();
            return Database.Query("SELECT COUNT(*)" + Tables + " WHERE " + Where(filter, values, "q.Url", "q.Ip", "u.Name"), r => r.GetInt32(0), values.ToArray())[0];
        }

        /// <summary>
        /// Held items by policy (filter.Type Policy) or else by domain: how many, and how many
        /// under security, filter and download policies; the search text matches the name.
        /// </summary>
        public IEnumerable<QuarantineStatistic> GetQuarantineStatistics(Filter filter)
        {
            var values = new List<object>();
            int column;
            switch (filter.SortColumn)
            {
                case SortColumn.QuarantineStatsName:
                    column = 1;
                    break;
                case SortColumn.QuarantineStatsSecurity:
                    column = 3;
                    break;
                case SortColumn.QuarantineStatsFilter:
                    column = 4;
                    break;
                case SortColumn.QuarantineStatsDownload:
                    column = 5;
                    break;
                default:
                    column = 2;
                    break;
            }
            string sql = "SELECT g.Name, COUNT(*), COALESCE(SUM(p.Type = 2), 0), COALESCE(SUM(p.Type = 1), 0), COALESCE(SUM(p.Type = 3), 0)" + Grouped(filter, values) +
                         " ORDER BY " + column + Direction(filter) + ", 1" + TrafficQuery.Page(filter, values);
            return Database.Query(sql, r => new QuarantineStatistic
            {
                Name = r.GetString(0),
                Quarantined = r.GetInt32(1),
                Security = r.GetInt32(2),
                Filter = r.GetInt32(3),
                Download = r.GetInt32(4)
            }, values.ToArray());
        }

        /// <summary>
        /// The number of policies (or domains) with held items.
        /// </summary>
        public int GetQuarantineStatisticsCount(Filter filter)
        {
            var values = new List<object>();
            return Database.Query("SELECT COUNT(*) FROM (SELECT g.Id" + Grouped(filter, values) + ")", r => r.GetInt32(0), values.ToArray())[0];
        }

        public void DeleteQuarantineItems(IEnumerable<int> ids)
        {
            var values = ids.Cast<object>().ToList();
            Database.Execute("DELETE FROM Quarantine WHERE Id IN (" + Ids(values) + ")", values.ToArray());
        }

        /// <summary>
        /// Releases the items: the gateway lets them through until the date (null: no end).
        /// </summary>
        public void ApproveQuarantineItems(IEnumerable<int> ids, DateTime? validUntil)
        {
            var values = new List<object> { validUntil };
            values.AddRange(ids.Cast<object>());
            Database.Execute("UPDATE Quarantine SET Approved = 1, ValidUntil = @p0 WHERE Id IN (" + Ids(values, 1) + ")", values.ToArray());
        }

        public void DeleteAllQuarantineItems()
        {
            Database.Execute("DELETE FROM Quarantine WHERE Approved = 0");
        }

        public void ApproveAllQuarantineItems(DateTime? validUntil)
        {
            Database.Execute("UPDATE Quarantine SET Approved = 1, ValidUntil = @p0 WHERE Approved = 0", validUntil);
        }

        /// <summary>
        /// Held items of the period and of the users the viewer may see, of the drill-down's
        /// category, domain, site, user and policy type, whose searched columns hold the search text.
        /// </summary>
        private static string Where(Filter filter, List<object> values, params string[] searched)
        {
            string sql = TrafficQuery.Where(filter, values, "q") + " AND q.Approved = 0";
            if (filter.CategoryId != 0)
            {
                sql += " AND q.CategoryId = " + TrafficQuery.Add(values, filter.CategoryId);
            }
            if (filter.DomainId != 0)
            {
                sql += " AND q.DomainId = " + TrafficQuery.Add(values, filter.DomainId);
            }
            if (filter.SiteId != 0)
            {
                sql += " AND q.SiteId = " + TrafficQuery.Add(values, filter.SiteId);
            }
            if (filter.UserId != 0)
            {
                sql += " AND q.UserId = " + TrafficQuery.Add(values, filter.UserId);
            }
            if (!string.IsNullOrEmpty(filter.Username))
            {
                sql += " AND u.Name = " + TrafficQuery.Add(values, filter.Username) + " COLLATE NOCASE";
            }
            if (filter.PolicyTypeId != 0)
            {
                sql += " AND p.Type = " + TrafficQuery.Add(values, filter.PolicyTypeId);
            }
            if (!string.IsNullOrEmpty(filter.Name))
            {
                string text = TrafficQuery.Add(values, "%" + filter.Name + "%");
                sql += " AND (" + string.Join(" OR ", searched.Select(column => column + " LIKE " + text)) + ")";
            }
            return sql;
        }

        /// <summary>
        /// FROM, WHERE and GROUP BY of the held items by policy or by domain (as g).
        /// </summary>
        private static string Grouped(Filter filter, List<object> values)
        {
            string group = filter.Type == FilterType.Policy ? " JOIN LoggedPolicies g ON g.Id = q.PolicyId" : " JOIN Domains g ON g.Id = q.DomainId";
            return Tables + group + " WHERE " + Where(filter, values, "g.Name") + " GROUP BY g.Id";
        }

        private static string Direction(Filter filter)
        {
            return filter.SortOrder == SortOrder.Ascending ? " ASC" : " DESC";
        }

        private static string Ids(List<object> values, int first = 0)
        {
            return string.Join(", ", Enumerable.Range(first, values.Count - first).Select(i => "@p" + i));
        }
    }
}
