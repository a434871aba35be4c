using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using LANDETRO.WebMonitor.UI.Common.Extensions;
using LANDETRO.WebMonitor.UI.Services.Dal;
using LANDETRO.WebMonitor.UI.Services.Models;

namespace LANDETRO.WebMonitor.UI.Services.DataProvider
{
    /// <summary>
    /// Pieces of SQL that the dashboard queries over the logged traffic share; each value becomes
    /// a parameter.
    /// </summary>
    internal static class TrafficQuery
    {
        /// <summary>
        /// The condition on the rows (of the table named by alias) inside the filter's period and
        /// of the users the viewer may see (none given: every user).
        /// </summary>
        public static string Where(Filter filter, List<object> values, string alias)
        {
            string sql = alias + ".Time >= " + Add(values, filter.DateRange.StartDate) + " AND " + alias + ".Time <= " + Add(values, filter.DateRange.EndDate);
            if (!filter.ViewDataForUsers.IsNullOrEmpty())
            {
                sql += " AND " + alias + ".UserId IN (" + string.Join(", ", filter.ViewDataForUsers.Select(id => Add(values, id))) + ")";
            }
            return sql;
        }

        /// <summary>
        /// LIMIT and OFFSET of the filter's page; nothing when every row is wanted.
        /// </summary>
        public static string Page(Filter filter, List<object> values)
        {
            if (filter.PageInfo == null || filter.PageInfo.PageSize <= 0)
            {
                return string.Empty;
            }
            return " LIMIT " + Add(values, filter.PageInfo.PageSize) + " OFFSET " + Add(values, (filter.PageInfo.Page - 1) * filter.PageInfo.PageSize);
        }

        /// <summary>
        /// Adds a value and returns its parameter name.
        /// </summary>
        public static string Add(List<object> values, object value)
        {
            values.Add(value);
            return "@p" + (values.Count - 1);
        }

        /// <summary>
        /// The condition (" AND ...") on the drill-down selection of the filter for the WebRequests
        /// rows of alias: each id that is not 0, the action and the acting policy's type.
        /// </summary>
        public static string Selection(Filter filter, List<object> values, string alias)
        {
            var ids = new[]
            {
                Tuple.Create("CategoryId", filter.CategoryId), Tuple.Create("DomainId", filter.DomainId),
                Tuple.Create("SiteId", filter.SiteId), Tuple.Create("UserId", filter.UserId),
                Tuple.Create("PolicyId", (long)filter.PolicyId), Tuple.Create("SearchTermId", (long)filter.SearchTermId),
                Tuple.Create("SearchEngineId", (long)filter.SearchEngineId), Tuple.Create("Action", (long)filter.PolicyActionId),
                Tuple.Create("VirusId", (long)filter.VirusId), Tuple.Create("CategoryId", (long)filter.WebCategoryId),
                Tuple.Create("ApplicationId", (long)filter.ApplicationId)
            };
            string sql = string.Concat(ids.Where(id => id.Item2 != 0).Select(id => " AND " + alias + "." + id.Item1 + " = " + Add(values, id.Item2)));
            if (filter.PolicyTypeId != 0)
            {
                sql += " AND " + alias + ".PolicyId IN (SELECT Id FROM LoggedPolicies WHERE Type = " + Add(values, filter.PolicyTypeId) + ")";
            }
            if (filter.AppCategoryId != 0)
            {
                sql += " AND " + alias + ".ApplicationId IN (SELECT Id FROM Applications WHERE CategoryId = " + Add(values, filter.AppCategoryId) + ")";
            }
            if (filter.LogType != LogType.All)
            {
                sql += " AND " + alias + ".ApplicationId IS " + (filter.LogType == LogType.Web ? "NULL" : "NOT NULL");
            }
            return sql;
        }

        /// <summary>
        /// How the WebRequests rows r are grouped for a filter type: the group's id, its name and the
        /// join (alias g) that names it. Actions and policy types are named by their enum names; an
        /// application (Websites) or an application category (Categories) is grouped by its negated
        /// id, so that it stays apart from the site or web category of the same id.
        /// </summary>
        public static Grouping Group(FilterType type, List<object> values)
        {
            switch (type)
            {
                case FilterType.Category:
                    return new Grouping("r.CategoryId", "Categories");
                case FilterType.User:
                    return new Grouping("r.UserId", "Users");
                case FilterType.Domain:
                    return new Grouping("r.DomainId", "Domains");
                case FilterType.Site:
                    return new Grouping("r.SiteId", "Sites");
                case FilterType.SearchTermName:
                    return new Grouping("r.SearchTermId", "SearchTerms");
                case FilterType.SearchEngineName:
                    return new Grouping("r.SearchEngineId", "SearchEngines");
                case FilterType.ActivityPolicyName:
                    return new Grouping("r.PolicyId", "LoggedPolicies");
                case FilterType.ActivityPolicyAction:
                    return new Grouping("r.Action", null) { Name = EnumNames<RequestAction>("r.Action", values) };
                case FilterType.ActivityPolicyType:
                    return new Grouping("r.PolicyId", "LoggedPolicies") { Id = "g.Type", Name = EnumNames<PolicyType>("g.Type", values) };
                case FilterType.Websites:
                    return new Grouping("CASE WHEN r.ApplicationId IS NULL THEN r.SiteId ELSE -r.ApplicationId END", "(SELECT Id, Name FROM Sites UNION ALL SELECT -Id, Name FROM Applications)");
                case FilterType.Categories:
                    return new Grouping("CASE WHEN r.ApplicationId IS NULL THEN r.CategoryId ELSE -(SELECT CategoryId FROM Applications WHERE Id = r.ApplicationId) END",
                                        "(SELECT Id, Name FROM Categories UNION ALL SELECT -Id, Name FROM ApplicationCategories)");
                default:
                    throw new ArgumentOutOfRangeException("type", type, "No grouping of the logged requests by this type.");
            }
        }

        private static string EnumNames<T>(string column, List<object> values)
        {
            return "CASE " + column + string.Concat(Enum.GetValues(typeof(T)).Cast<object>().Select(v => " WHEN " + (int)v + " THEN " + Add(values, v.ToString()))) + " END";
        }

        /// <summary>
        /// A grouping of the logged requests: Id and Name are SQL expressions, Join the join that
        /// names the group (empty when none).
        /// </summary>
        public class Grouping
        {
            public Grouping(string id, string table)
            {
                Id = id;
                Name = "g.Name";
                Join = table == null ? string.Empty : " JOIN " + table + " g ON g.Id = " + id;
            }

            public string Id { get; set; }
            public string Name { get; set; }
            public string Join { get; private set; }
        }

        /// <summary>
        /// The name of row id of a table of names (Users, Categories, Sites, ...); empty when none.
        /// </summary>
        public static string Name(string table, long id)
        {
            return Database.Query("SELECT Name FROM " + table + " WHERE Id = @p0", r => r.GetString(0), id).FirstOrDefault() ?? string.Empty;
        }

        /// <summary>
        /// " ORDER BY" the result column (1-based) the filter's sort column maps to (otherwise the
        /// given one), ascending or else descending, then by tieBreak.
        /// </summary>
        public static string Order(Filter filter, IDictionary<SortColumn, int> columns, int otherwise, string tieBreak)
        {
            int column;
            if (!columns.TryGetValue(filter.SortColumn, out column))
            {
                column = otherwise;
            }
            return " ORDER BY " + column + (filter.SortOrder == SortOrder.Ascending ? " ASC" : " DESC") + ", " + tieBreak;
        }

        /// <summary>
        /// SQL key of the period of the filter's time scale that a row of alias falls in: its
        /// hour, day, week (from Sunday) or month.
        /// </summary>
        public static string Period(Filter filter, string alias)
        {
            string day = "substr(" + alias + ".Time, 1, 10)";
            switch (filter.TimeScale)
            {
                case TimeScale.Hour:
                    return "substr(" + alias + ".Time, 1, 13)";
                case TimeScale.Week:
                    return "date(" + day + ", '-' || strftime('%w', " + day + ") || ' days')";
                case TimeScale.Month:
                    return "substr(" + alias + ".Time, 1, 7)";
                default:
                    return day;
            }
        }

        /// <summary>
        /// The starts of the periods of the filter's time scale that cover its range.
        /// </summary>
        public static List<DateTime> Periods(Filter filter)
        {
            var periods = new List<DateTime>();
            for (DateTime period = PeriodStart(filter.TimeScale, filter.DateRange.StartDate); period <= filter.DateRange.EndDate; period = Next(filter.TimeScale, period))
            {
                periods.Add(period);
            }
            return periods;
        }

        /// <summary>
        /// The start of the hour, day, week (from Sunday) or month that holds the time.
        /// </summary>
        public static DateTime PeriodStart(TimeScale scale, DateTime time)
        {
            switch (scale)
            {
                case TimeScale.Hour:
                    return time.Date.AddHours(time.Hour);
                case TimeScale.Week:
                    return time.Date.AddDays(-(int)time.DayOfWeek);
                case TimeScale.Month:
                    return new DateTime(time.Year, time.Month, 1);
                default:
                    return time.Date;
            }
        }

        private static DateTime Next(TimeScale scale, DateTime period)
        {
            switch (scale)
            {
                case TimeScale.Hour:
                    return period.AddHours(1);
                case TimeScale.Week:
                    return period.AddDays(7);
                case TimeScale.Month:
                    return period.AddMonths(1);
                default:
                    return period.AddDays(1);
            }
        }

        /// <summary>
        /// The points of a chart over the filter's periods, from rows of (Period key, value); a
        /// period with no row is 0.
        /// </summary>
        public static List<ChartData> Points(Filter filter, IEnumerable<KeyValuePair<string, long>> rows)
        {
            var byKey = rows.ToDictionary(row => row.Key, row => row.Value);
            string format = filter.TimeScale == TimeScale.Hour ? "yyyy-MM-dd HH" : filter.TimeScale == TimeScale.Month ? "yyyy-MM" : "yyyy-MM-dd";
            return Periods(filter).Select(period =>
            {
                long value;
                byKey.TryGetValue(period.ToString(format, CultureInfo.InvariantCulture), out value);
                return new ChartData { Key = period, Value = value };
            }).ToList();
        }

        /// <summary>
        /// " FROM WebRequests r" with the group's and the other joins, " WHERE" the period, the
        /// viewer's users, the selection (unless left out) and the condition, and the name search
        /// (filter.Name) on the group's name, or on the URL when there is no group.
        /// </summary>
        public static string From(Filter filter, List<object> values, Grouping group, string condition, string joins = "", bool selected = true)
        {
            string sql = " FROM WebRequests r" + (group == null ? string.Empty : group.Join) + joins +
                         " WHERE " + Where(filter, values, "r") + (selected ? Selection(filter, values, "r") : string.Empty) +
                         (condition == null ? string.Empty : " AND " + condition);
            if (selected && !string.IsNullOrEmpty(filter.Name))
            {
                sql += " AND " + (group == null ? "r.Url" : group.Name) + " LIKE '%' || " + Add(values, filter.Name) + " || '%'";
            }
            return sql;
        }

        /// <summary>
        /// The number of groups of filter.Type, or of rows when the type is Entity.
        /// </summary>
        public static int Count(Filter filter, string condition)
        {
            var values = new List<object>();
            string sql;
            if (filter.Type == FilterType.Entity)
            {
                sql = "SELECT COUNT(*)" + From(filter, values, null, condition);
            }
            else
            {
                var group = Group(filter.Type, values);
                sql = "SELECT COUNT(*) FROM (SELECT 1" + From(filter, values, group, condition) + " GROUP BY " + group.Id + ")";
            }
            return (int)Database.Query(sql, r => r.GetInt64(0), values.ToArray()).Single();
        }

        /// <summary>
        /// The condition that the text holds the filter's search text (Name); nothing without one.
        /// </summary>
        public static string Search(Filter filter, List<object> values, string column)
        {
            return string.IsNullOrEmpty(filter.Name) ? string.Empty : " AND " + column + " LIKE '%' || " + Add(values, filter.Name) + " || '%'";
        }

        /// <summary>
        /// ORDER BY the column in the filter's order (descending unless ascending is asked), then
        /// by the tie-breaker, so that pages neither overlap nor skip rows.
        /// </summary>
        public static string OrderBy(Filter filter, string column, string then)
        {
            return " ORDER BY " + column + (filter.SortOrder == SortOrder.Ascending ? " ASC" : " DESC") + ", " + then;
        }

        /// <summary>
        /// The name table and the WebRequests column of the entities a dashboard grid groups by
        /// (filter.Type); null for a type that is no entity.
        /// </summary>
        public static Tuple<string, string> EntityGrouping(FilterType type)
        {
            switch (type)
            {
                case FilterType.Category:
                case FilterType.TopCategory:
                    return Tuple.Create("Categories", "CategoryId");
                case FilterType.Domain:
                case FilterType.TopDomain:
                    return Tuple.Create("Domains", "DomainId");
                case FilterType.Site:
                case FilterType.TopSite:
                    return Tuple.Create("Sites", "SiteId");
                case FilterType.User:
                case FilterType.TopUser:
                    return Tuple.Create("Users", "UserId");
                case FilterType.Virus:
                    return Tuple.Create("Viruses", "VirusId");
                case FilterType.Policy:
                    return Tuple.Create("LoggedPolicies", "PolicyId");
            }
            return null;
        }

        /// <summary>
        /// The hour of a logged time as substr(Time, 1, 13) gives it ('yyyy-MM-dd HH').
        /// </summary>
        public static DateTime Hour(string hour)
        {
            return DateTime.ParseExact(hour, "yyyy-MM-dd HH", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// One point per period of the filter's time scale across its date range (weeks start on
        /// Sunday, as the dashboard's "this week"), each the sum of the values of its hours.
        /// </summary>
        public static List<ChartData> Chart(Filter filter, IEnumerable<Tuple<DateTime, long>> hours)
        {
            var sums = hours.GroupBy(h => PeriodStart(filter.TimeScale, h.Item1)).ToDictionary(g => g.Key, g => g.Sum(h => h.Item2));
            return Periods(filter).Select(key =>
            {
                long value;
                return new ChartData { Key = key, Value = sums.TryGetValue(key, out value) ? value : 0 };
            }).ToList();
        }
    }
}
