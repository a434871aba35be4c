/*
 * Builds the overview page's figures by running aggregate SQL over WebRequests, AlertLog and
 * Quarantine through Database.Query. Every query on the logged traffic takes its WHERE text from
 * TrafficQuery.Where. Where is handed a fresh values list, and that list becomes the parameter
 * array only after the SQL string is built. GetUsageTrends fills the periods that have no grouped
 * row with zeros. The two top-entity methods share GetTopEntities, which picks either a joined
 * name table or a reputation band expression for the entity type. The methods keep no state
 * between calls.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using LANDETRO.WebMonitor.UI.Services.Dal;
using LANDETRO.WebMonitor.UI.Services.Models;

namespace LANDETRO.WebMonitor.UI.Services.DataProvider
{
    /// <summary>
    /// Data of the dashboard's overview page, computed from the logged traffic.
    /// </summary>
    public class DashboardOverviewPageDataProvider
    {
        /// <summary>
        /// One point per day of the period, or per month when it is longer than 60 days (the
        /// overview's chart rule), every period included. ByActivity: all requests and the
        /// filtered (not allowed) ones; ByBandwidth: bytes down and up; BySearches: searches.
        /// </summary>
        public IEnumerable<Tuple<ChartData, ChartData>> GetUsageTrends(Filter filter)
        {
            DateTime start = filter.DateRange.StartDate, end = filter.DateRange.EndDate;
            // Only a span of more than 60 days switches to monthly points. A 61-day span gives
            // months, while a span of exactly 60 days still gives days.
            bool byMonth = (end - start).TotalDays > 60;
            // The format's length, 7 or 10 characters, is also the prefix of the stored time text
            // that the SQL groups by, so the group keys compare equal to the keys the loop below
            // builds with the same format.
            string format = byMonth ? "yyyy-MM" : "yyyy-MM-dd";
            string measures;
            switch (filter.Info)
            {
                case StatisticInfo.ByBandwidth:
                    measures = "SUM(r.BytesDown), SUM(r.BytesUp)";
                    break;
                case StatisticInfo.BySearches:
                    // The second measure is a constant 0, so the second chart of each point stays
                    // at zero for searches.
                    measures = "COUNT(r.SearchTermId), 0";
                    break;
                default:
                    // A comparison yields 1 or 0 here, so SUM(r.Action <> 1) counts the requests
                    // whose Action is not 1, alongside COUNT(*) of all requests.
                    measures = "COUNT(*), SUM(r.Action <> 1)";
                    break;
            }
            var values = new List<object>();
            // C# evaluates arguments left to right, so TrafficQuery.Where has received values
            // while the SQL string is built, before values.ToArray() runs. GROUP BY 1 makes each
            // key unique, so ToDictionary meets no duplicate.
            var points = Database.Query("SELECT substr(r.Time, 1, " + format.Length + "), " + measures + " FROM WebRequests r WHERE " + TrafficQuery.Where(filter, values, "r") + " GROUP BY 1",
                                        r => new { Key = r.GetString(0), Item1 = r.GetInt64(1), Item2 = r.GetInt64(2) }, values.ToArray())
                                 .ToDictionary(p => p.Key);

            var trends = new List<Tuple<ChartData, ChartData>>();
            // Keys start at the first of the start month or at midnight of the start day and step
            // until they pass end. The last key is midnight of end's day or the first of end's
            // month, so the period holding end is always included. A start at noon and an end six
            // days later give seven daily points.
            for (DateTime key = byMonth ? new DateTime(start.Year, start.Month, 1) : start.Date; key <= end; key = byMonth ? key.AddMonths(1) : key.AddDays(1))
            {
                // A period with no logged requests has no group, so both of its values become 0
                // instead of the period being skipped.
                var point = points.ContainsKey(key.ToString(format, CultureInfo.InvariantCulture)) ? points[key.ToString(format, CultureInfo.InvariantCulture)] : null;
                trends.Add(Tuple.Create(new ChartData { Key = key, Value = point == null ? 0 : point.Item1 },
                                        new ChartData { Key = key, Value = point == null ? 0 : point.Item2 }));
            }
            return trends;
        }

        /// <summary>
        /// The alerts raised in the period, newest first.
        /// </summary>
        public IEnumerable<AlertLog> GetAlerts(DateRange dateRange)
        {
            // Both bounds are inclusive. A Type other than Security or Monitoring leaves both
            // flags false, and a NULL UserName or Message maps to null.
            return Database.Query("SELECT Name, UserName, Message, Time, Type FROM AlertLog WHERE Time >= @p0 AND Time <= @p1 ORDER BY Time DESC",
                r => new AlertLog
                {
                    Name = r.GetString(0),
                    User = r.IsDBNull(1) ? null : r.GetString(1),
                    Message = r.IsDBNull(2) ? null : r.GetString(2),
                    Time = r.GetDateTime(3),
                    IsSecurity = r.GetString(4) == "Security",
                    IsMonitoring = r.GetString(4) == "Monitoring"
                }, dateRange.StartDate, dateRange.EndDate);
        }

        /// <summary>
        /// Requests, distinct sites and users, and the surf time in minutes.
        /// </summary>
        public OverviewMonitorNuggets GetOverviewMonitorNuggets(Filter filter)
        {
            var values = new List<object>();
            // An aggregate without GROUP BY returns one row even when no request matches, so
            // Single succeeds: the counts are 0, and COALESCE turns the empty SUM into 0. Integer
            // division cuts the seconds to whole minutes, so 119 seconds give 1.
            return Database.Query("SELECT COUNT(*), COUNT(DISTINCT r.SiteId), COUNT(DISTINCT r.UserId), COALESCE(SUM(r.SurfSeconds), 0) FROM WebRequests r WHERE " + TrafficQuery.Where(filter, values, "r"),
                r => new OverviewMonitorNuggets
                {
                    WebrequestsMonitored = r.GetInt64(0),
                    WebsitesVisited = r.GetInt64(1),
                    UsersMonitored = r.GetInt64(2),
                    SurfTime = (int)(r.GetInt64(3) / 60)
                }, values.ToArray()).Single();
        }

        /// <summary>
        /// Malicious and phishing sites blocked, and infected files found.
        /// </summary>
        public OverviewSecurityNuggets GetOverviewSecurityNuggets(Filter filter)
        {
            var values = new List<object>();
            // Threat 2 and Threat 3 count only together with Action 2, the test
            // GetEntitiesStatisticsByBlocked uses for blocked requests. Threat 1 counts for any
            // action.
            return Database.Query("SELECT COALESCE(SUM(r.Threat = 2 AND r.Action = 2), 0), COALESCE(SUM(r.Threat = 3 AND r.Action = 2), 0), COALESCE(SUM(r.Threat = 1), 0) FROM WebRequests r WHERE " + TrafficQuery.Where(filter, values, "r"),
                r => new OverviewSecurityNuggets
                {
                    MaliciousWebsitesBlocked = r.GetInt64(0),
                    PhishingWebsitesBlocked = r.GetInt64(1),
                    InfectedFilesDetected = r.GetInt64(2)
                }, values.ToArray()).Single();
        }

        /// <summary>
        /// Blocked requests, warnings (heeded or not) and downloads put in quarantine.
        /// </summary>
        public OverviewFilterNuggets GetOverviewFilterNuggets(Filter filter)
        {
            var values = new List<object>();
            // Both Action 8 and Action 16 count as warnings.
            var nuggets = Database.Query("SELECT COALESCE(SUM(r.Action = 2), 0), COALESCE(SUM(r.Action IN (8, 16)), 0) FROM WebRequests r WHERE " + TrafficQuery.Where(filter, values, "r"),
                r => new OverviewFilterNuggets { BlocksCount = r.GetInt64(0), WarningsCount = r.GetInt64(1) }, values.ToArray()).Single();
            // Emptying values lets the Quarantine query collect its own parameters; otherwise the
            // first query's values would still come before them in the array.
            values.Clear();
            // The same filter is applied to Quarantine through the alias q.
            nuggets.QuarantinedCount = Database.Query("SELECT COUNT(*) FROM Quarantine q WHERE " + TrafficQuery.Where(filter, values, "q"), r => r.GetInt64(0), values.ToArray()).Single();
            return nuggets;
        }

        /// <summary>
        /// The page of entities of filter.Type (Category, User, Site, or the Reputation bands)
        /// with the most requests.
        /// </summary>
        public IEnumerable<EntityStatistic> GetEntitiesStatisticsByActivity(Filter filter)
        {
            return GetTopEntities(filter, filter.Type, null);
        }

        /// <summary>
        /// The page of categories (or users) with the most blocked requests.
        /// </summary>
        public IEnumerable<EntityStatistic> GetEntitiesStatisticsByBlocked(Filter filter, bool byUsers)
        {
            // Only requests with Action 2 are counted, grouped by user when byUsers is set and by
            // category otherwise.
            return GetTopEntities(filter, byUsers ? FilterType.User : FilterType.Category, "r.Action = 2");
        }

        /// <summary>
        /// Entities ranked by their number of requests; the ranking is shown smallest first when
        /// the filter asks for ascending order.
        /// </summary>
        private static IEnumerable<EntityStatistic> GetTopEntities(Filter filter, FilterType type, string condition)
        {
            var values = new List<object>();
            string name, join = string.Empty, group;
            switch (type)
            {
                case FilterType.Category:
                    name = "c.Name";
                    join = " JOIN Categories c ON c.Id = r.CategoryId";
                    group = "c.Id";
                    break;
                case FilterType.User:
                    name = "u.Name";
                    join = " JOIN Users u ON u.Id = r.UserId";
                    group = "u.Id";
                    break;
                case FilterType.Site:
                    name = "s.Name";
                    join = " JOIN Sites s ON s.Id = r.SiteId";
                    group = "s.Id";
                    break;
                // The band labels are added as parameters before TrafficQuery.Where adds its own,
                // which is the order their placeholders take in the SQL text. The CASE takes the
                // first band that holds: 81 is well known, 80 benign, 21 suspicious, and 20 or
                // less high risk.
                case FilterType.Reputation:
                    // The bands of the website lookup.
                    name = "CASE WHEN r.ReputationIndex > 80 THEN " + TrafficQuery.Add(values, Resources.Resources.WebCategorizationWellKnown) +
                           " WHEN r.ReputationIndex > 60 THEN " + TrafficQuery.Add(values, Resources.Resources.WebCategorizationBenign) +
                           " WHEN r.ReputationIndex > 40 THEN " + TrafficQuery.Add(values, Resources.Resources.WebCategorizationGenerallyBenign) +
                           " WHEN r.ReputationIndex > 20 THEN " + TrafficQuery.Add(values, Resources.Resources.SuspiciousText) +
                           " ELSE " + TrafficQuery.Add(values, Resources.Resources.WebCategorizationHighRisk) + " END";
                    // This replaces any condition the caller passed, so rows without an index fall
                    // into no band.
                    condition = "r.ReputationIndex IS NOT NULL";
                    // Grouping by column 1 groups by the band label itself.
                    group = "1";
                    break;
                default:
                    // Any other type throws, for example one that reaches here through filter.Type
                    // in GetEntitiesStatisticsByActivity.
                    throw new ArgumentOutOfRangeException("filter", type, "No top entities of this type.");
            }
            // ORDER BY 2 DESC, 1 ranks by request count and breaks ties by name, so pages keep a
            // fixed order. The optional condition is joined with AND after the filter's
            // conditions.
            string sql = "SELECT " + name + ", COUNT(*) FROM WebRequests r" + join + " WHERE " + TrafficQuery.Where(filter, values, "r") +
                         (condition == null ? string.Empty : " AND " + condition) + " GROUP BY " + group + " ORDER BY 2 DESC, 1";
            // The paging text and its parameters come last, matching their place at the end of the
            // SQL.
            sql += TrafficQuery.Page(filter, values);
            var entities = Database.Query(sql, r => new EntityStatistic { Name = r.GetString(0), RequestCount = r.GetInt64(1) }, values.ToArray());
            // The query always ranks the busiest first, so ascending order shows the same page of
            // top entities reversed, not the least active ones: counts 50, 30, 10 become 10, 30,
            // 50.
            if (filter.SortOrder == SortOrder.Ascending)
            {
                entities.Reverse();
            }
            return entities;
        }
    }
}
