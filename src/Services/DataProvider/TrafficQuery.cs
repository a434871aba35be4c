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
        /// The conditions of the filter's drill-down selection on the rows of the table named by
        /// alias: one for each id that is not 0; nothing when none is chosen.
        /// </summary>
        public static string Selection(Filter filter, List<object> values, string alias)
        {
            var ids = new Dictionary<string, int>
            {
                { "CategoryId", filter.CategoryId }, { "DomainId", filter.DomainId }, { "SiteId", filter.SiteId },
                { "UserId", filter.UserId }, { "PolicyId", filter.PolicyId }, { "VirusId", filter.VirusId }
            };
            return string.Concat(ids.Where(id => id.Value != 0).Select(id => " AND " + alias + "." + id.Key + " = " + Add(values, id.Value)));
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
        public static Tuple<string, string> Grouping(FilterType type)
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
        /// The name of the row of a name table (Categories, Users, Sites, ...) with this id; null
        /// when there is none.
        /// </summary>
        public static string Name(string table, long id)
        {
            return Database.Query("SELECT Name FROM " + table + " WHERE Id = @p0", r => r.GetString(0), id).FirstOrDefault();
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
            Func<DateTime, DateTime> start = time =>
            {
                switch (filter.TimeScale)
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
            };
            Func<DateTime, DateTime> next = key => filter.TimeScale == TimeScale.Hour ? key.AddHours(1)
                                                 : filter.TimeScale == TimeScale.Week ? key.AddDays(7)
                                                 : filter.TimeScale == TimeScale.Month ? key.AddMonths(1) : key.AddDays(1);
            var sums = hours.GroupBy(h => start(h.Item1)).ToDictionary(g => g.Key, g => g.Sum(h => h.Item2));
            var chart = new List<ChartData>();
            for (DateTime key = start(filter.DateRange.StartDate); key <= filter.DateRange.EndDate; key = next(key))
            {
                long value;
                chart.Add(new ChartData { Key = key, Value = sums.TryGetValue(key, out value) ? value : 0 });
            }
            return chart;
        }
    }
}
