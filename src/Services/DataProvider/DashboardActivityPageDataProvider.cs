using System;
using System.Collections.Generic;
using System.Linq;
using LANDETRO.WebMonitor.UI.Services.Dal;
using LANDETRO.WebMonitor.UI.Services.Models;

namespace LANDETRO.WebMonitor.UI.Services.DataProvider
{
    /// <summary>
    /// Data of the dashboard's activity page, computed from the logged traffic: every query keeps
    /// to the filter's period, the users the viewer may see and the drill-down selection.
    /// </summary>
    public class DashboardActivityPageDataProvider
    {
        /// <summary>
        /// Requests allowed as they were, and requests a policy acted on (blocked, limited, warned).
        /// </summary>
        private const string Allowed = "r.Action = 1";
        private const string Breach = "r.Action <> 1";

        private static readonly Dictionary<SortColumn, int> ActivityColumns = new Dictionary<SortColumn, int>
        {
            { SortColumn.Default, 2 }, { SortColumn.WebRequests, 3 }, { SortColumn.SurfTime, 4 }, { SortColumn.AvgTime, 4 },
            { SortColumn.UsersCount, 5 }, { SortColumn.SitesCount, 5 }, { SortColumn.FilteredCount, 6 }
        };

        private static readonly Dictionary<SortColumn, int> LogColumns = new Dictionary<SortColumn, int>
        {
            { SortColumn.Default, 1 }, { SortColumn.ActivityPolicyName, 1 }, { SortColumn.Time, 2 }, { SortColumn.FilteredTimestamp, 2 },
            { SortColumn.UserName, 3 }, { SortColumn.FilteredRequestUserName, 3 }, { SortColumn.RequestIP, 4 }, { SortColumn.FilteredRequestIP, 4 },
            { SortColumn.FilteredAction, 5 }, { SortColumn.ActivityPolicyAction, 5 }, { SortColumn.FilteredType, 6 },
            { SortColumn.FilteredReputationIndex, 7 }, { SortColumn.PolicyName, 8 }, { SortColumn.User, 3 }, { SortColumn.MachineName, 9 }
        };

        public string GetPolicyName(int id)
        {
            return TrafficQuery.Name("LoggedPolicies", id);
        }

        public string GetCategoryName(long id)
        {
            return TrafficQuery.Name("Categories", id);
        }

        public string GetDomainName(long id)
        {
            return TrafficQuery.Name("Domains", id);
        }

        public string GetSiteName(long id)
        {
            return TrafficQuery.Name("Sites", id);
        }

        public string GetUserName(long id)
        {
            return TrafficQuery.Name("Users", id);
        }

        /// <summary>
        /// One row per category, user, domain or site (filter.Type) whose name holds filter.Name,
        /// sorted and paged as the filter asks.
        /// </summary>
        public IEnumerable<ActivityStatistic> GetActivityStatistics(Filter filter, bool allowedOnly = false)
        {
            var values = new List<object>();
            var group = TrafficQuery.Group(filter.Type, values);
            string sql = "SELECT " + group.Id + ", " + group.Name + ", COUNT(*), SUM(r.SurfSeconds) / 60, COUNT(DISTINCT " + (filter.Type == FilterType.User ? "r.SiteId" : "r.UserId") + "), SUM(" + Breach + ")" +
                         TrafficQuery.From(filter, values, group, allowedOnly ? Allowed : null) + " GROUP BY " + group.Id +
                         TrafficQuery.Order(filter, ActivityColumns, 3, "2") + TrafficQuery.Page(filter, values);
            int days = Math.Max(1, (int)Math.Ceiling(filter.DateRange.TimeSpan.TotalDays));
            return Database.Query(sql, r => new ActivityStatistic
            {
                Id = Math.Abs(r.GetInt64(0)),
                Name = r.GetString(1),
                RequestCount = r.GetInt64(2),
                RequestCountAverage = r.GetInt64(2) / days,
                SurfTime = (int)r.GetInt64(3),
                AverageTime = (int)(r.GetInt64(3) / days),
                UserSiteCount = (int)r.GetInt64(4),
                Filtered = (int)r.GetInt64(5),
                FilteredPercentage = r.GetInt64(5) * 100.0 / r.GetInt64(2)
            }, values.ToArray());
        }

        /// <summary>
        /// The number of groups of filter.Type, or of requests when the type is Entity (the log).
        /// </summary>
        public int GetCount(Filter filter, bool allowedOnly = false)
        {
            return TrafficQuery.Count(filter, allowedOnly ? Allowed : null);
        }

        /// <summary>
        /// As GetCount, over the requests a policy acted on.
        /// </summary>
        public int GetFilteredCount(Filter filter)
        {
            return TrafficQuery.Count(filter, Breach);
        }

        /// <summary>
        /// The requests a policy acted on, one row per policy, action or policy type on the
        /// policies tab (filter.Type ActivityPolicy*), else per entity of filter.Type. Every row
        /// carries all the breakdowns (and the malicious sites and infected files, and whether the
        /// row is an application); the info type only names the one the page shows.
        /// </summary>
        public IEnumerable<FilteredActivityStatistic> GetFilteredActivityStatistics(Filter filter, BlockedInfoType info)
        {
            var values = new List<object>();
            var group = TrafficQuery.Group(filter.Type, values);
            var columns = new Dictionary<SortColumn, int>
            {
                { SortColumn.ActivityPolicyName, 2 }, { SortColumn.FilteredType, 2 }, { SortColumn.PoliciesCount, 3 },
                { SortColumn.Blocked, 4 }, { SortColumn.Limited, 5 }, { SortColumn.Warned, 6 },
                { SortColumn.FilteredSecurity, 8 }, { SortColumn.FilteredFilter, 9 }, { SortColumn.FilteredDownload, 10 },
                { SortColumn.FilteredByPolicyPoliciesCount, 11 }, { SortColumn.FilteredByPolicyUsersCount, 12 },
                { SortColumn.ActivityPolicyAction, filter.Type == FilterType.ActivityPolicyAction ? 2 : 13 }, { SortColumn.ActivityPolicyType, 14 },
                { SortColumn.FilteredAvMaliciousTotalHits, 15 }, { SortColumn.FilteredAvInfectedTotalHits, 16 }
            };
            string sql = "SELECT " + group.Id + ", " + group.Name + ", COUNT(*), SUM(r.Action = 2), SUM(r.Action = 4), SUM(r.Action = 8), SUM(r.Action = 16), " +
                         "SUM(IFNULL(p.Type, 0) = 2), SUM(IFNULL(p.Type, 0) = 1), SUM(IFNULL(p.Type, 0) = 3), COUNT(DISTINCT r.PolicyId), COUNT(DISTINCT r.UserId), MAX(p.Action), MAX(p.Type), " +
                         "SUM(r.Threat = 2), SUM(r.Threat = 1), " + group.Id + " < 0" +
                         TrafficQuery.From(filter, values, group, Breach, " LEFT JOIN LoggedPolicies p ON p.Id = r.PolicyId") + " GROUP BY " + group.Id +
                         TrafficQuery.Order(filter, columns, 3, "2") + TrafficQuery.Page(filter, values);
            var totalValues = new List<object>();
            var totals = Database.Query("SELECT COUNT(*), COUNT(DISTINCT r.PolicyId), COUNT(DISTINCT r.UserId)" + TrafficQuery.From(filter, totalValues, null, Breach, string.Empty, false) + TrafficQuery.Selection(filter, totalValues, "r"),
                                        r => new[] { r.GetInt64(0), r.GetInt64(1), r.GetInt64(2) }, totalValues.ToArray()).Single();
            Func<long, long, double> share = (part, total) => total == 0 ? 0 : part * 100.0 / total;
            return Database.Query(sql, r => new FilteredActivityStatistic
            {
                Id = Math.Abs(r.GetInt64(0)),
                Name = r.GetString(1),
                Breached = (int)r.GetInt64(2),
                BreachedPercentage = share(r.GetInt64(2), totals[0]),
                Blocked = (int)r.GetInt64(3),
                Limited = (int)r.GetInt64(4),
                Warned = (int)r.GetInt64(5),
                WarnedAndContinued = (int)r.GetInt64(6),
                Security = (int)r.GetInt64(7),
                Filter = (int)r.GetInt64(8),
                Download = (int)r.GetInt64(9),
                Policies = (int)r.GetInt64(10),
                PoliciesPercentage = share(r.GetInt64(10), totals[1]),
                Users = (int)r.GetInt64(11),
                UsersPercentage = share(r.GetInt64(11), totals[2]),
                Action = r.IsDBNull(12) ? 0 : (RequestAction)r.GetInt64(12),
                Type = r.IsDBNull(13) ? 0 : (PolicyType)r.GetInt64(13),
                Malicious = (int)r.GetInt64(14),
                Infected = (int)r.GetInt64(15),
                IsApplication = r.GetInt64(16) != 0
            }, values.ToArray());
        }

        /// <summary>
        /// One row per logged request (all, allowed or acted on by a policy, by page type) whose URL
        /// holds filter.Name, newest first unless the filter sorts otherwise.
        /// </summary>
        public IEnumerable<WebRequestData> GetWebRequests(Filter filter, PageType pageType)
        {
            var values = new List<object>();
            string condition = pageType == PageType.AllowedActivity ? Allowed : pageType == PageType.FilteredActivity ? Breach : null;
            string sql = "SELECT r.Url, r.Time, u.Name, r.Ip, r.Action, p.Type, r.ReputationIndex, p.Name, r.MachineName, r.Metadata, a.Id, a.Name, ac.Name, IFNULL(a.Name, s.Name)" +
                         TrafficQuery.From(filter, values, null, condition, " LEFT JOIN Users u ON u.Id = r.UserId LEFT JOIN LoggedPolicies p ON p.Id = r.PolicyId" +
                                           " LEFT JOIN Applications a ON a.Id = r.ApplicationId LEFT JOIN ApplicationCategories ac ON ac.Id = a.CategoryId LEFT JOIN Sites s ON s.Id = r.SiteId") +
                         TrafficQuery.Order(filter, LogColumns, 2, "r.Id DESC") + TrafficQuery.Page(filter, values);
            return Database.Query(sql, r => new WebRequestData
            {
                URL = r.GetString(0),
                Timestamp = r.GetDateTime(1),
                User = new NamedEntity { Name = r.IsDBNull(2) ? null : r.GetString(2) },
                Ip = new NamedEntity { Name = r.IsDBNull(3) ? null : r.GetString(3) },
                Action = (RequestAction)r.GetInt64(4),
                Type = r.IsDBNull(5) ? 0 : (PolicyType)r.GetInt64(5),
                ReputationIndex = r.IsDBNull(6) ? 0 : (int)r.GetInt64(6),
                Policy = new NamedEntity { Name = r.IsDBNull(7) ? null : r.GetString(7) },
                MachineName = new NamedEntity { Name = r.IsDBNull(8) ? null : r.GetString(8) },
                Metadata = r.IsDBNull(9) ? null : r.GetString(9),
                Aplication = new NamedEntity { Id = r.IsDBNull(10) ? 0 : r.GetInt64(10), Name = r.IsDBNull(11) ? null : r.GetString(11) },
                AppCategory = new NamedEntity { Name = r.IsDBNull(12) ? null : r.GetString(12) },
                WebsiteOrApplicationName = r.IsDBNull(13) ? null : r.GetString(13)
            }, values.ToArray());
        }

        /// <summary>
        /// Requests of the selection (allowed ones only when asked) with their average per period,
        /// the users among all users of the period (or the selected user's rank by requests),
        /// the peak day, the projection over the current month, and the selection's series beside
        /// all activity's.
        /// </summary>
        public ActivityNuggets GetActivityNuggets(Filter filter, bool allowedOnly)
        {
            string condition = allowedOnly ? Allowed : null;
            var values = new List<object>();
            var nuggets = Database.Query("SELECT COUNT(*), COUNT(DISTINCT r.UserId)" + TrafficQuery.From(filter, values, null, condition),
                r => new ActivityNuggets { RequestCount = r.GetInt64(0), FilteredUsersCount = r.GetInt64(1) }, values.ToArray()).Single();
            nuggets.RequestCountAverage = nuggets.RequestCount / TrafficQuery.Periods(filter).Count;

            values.Clear();
            nuggets.AllUsersCount = Database.Query("SELECT COUNT(DISTINCT r.UserId)" + TrafficQuery.From(filter, values, null, null, string.Empty, false), r => r.GetInt64(0), values.ToArray()).Single();
            if (filter.UserId != 0)
            {
                // Ranked among everyone of the period: 1 + the users with more requests.
                values.Clear();
                string ofPeriod = TrafficQuery.From(filter, values, null, condition, string.Empty, false);
                nuggets.UserRank = Database.Query("SELECT COUNT(*) + 1 FROM (SELECT 1" + ofPeriod + " GROUP BY r.UserId HAVING COUNT(*) > " +
                                                  "(SELECT COUNT(*)" + ofPeriod + " AND r.UserId = " + TrafficQuery.Add(values, filter.UserId) + "))",
                                                  r => r.GetInt64(0), values.ToArray()).Single();
            }

            values.Clear();
            var peak = Database.Query("SELECT substr(r.Time, 1, 10), COUNT(*)" + TrafficQuery.From(filter, values, null, condition) + " GROUP BY 1 ORDER BY 2 DESC, 1 LIMIT 1",
                                      r => new { Day = DateTime.Parse(r.GetString(0)), Count = r.GetInt64(1) }, values.ToArray()).SingleOrDefault();
            nuggets.PeakDay = peak == null ? DateTime.MinValue : peak.Day;
            nuggets.PeakDayRequestCount = peak == null ? 0 : peak.Count;

            values.Clear();
            DateTime today = DateTime.Today;
            var month = new Filter { DateRange = new DateRange { StartDate = today.AddDays(1 - today.Day), EndDate = today.AddDays(1).AddTicks(-1) }, ViewDataForUsers = filter.ViewDataForUsers };
            long thisMonth = Database.Query("SELECT COUNT(*) FROM WebRequests r WHERE " + TrafficQuery.Where(month, values, "r") + TrafficQuery.Selection(filter, values, "r") + (allowedOnly ? " AND " + Allowed : string.Empty),
                                            r => r.GetInt64(0), values.ToArray()).Single();
            nuggets.ProjectedRequestCount = thisMonth * DateTime.DaysInMonth(today.Year, today.Month) / today.Day;

            nuggets.FilteredActivityChartData = Chart(filter, condition, true);
            nuggets.AllActivityChartData = Chart(filter, null, false);
            return nuggets;
        }

        /// <summary>
        /// The requests of the selection (allowed ones only when asked).
        /// </summary>
        public long GetActivityNuggetsRequestCount(Filter filter, bool allowedOnly)
        {
            var values = new List<object>();
            return Database.Query("SELECT COUNT(*)" + TrafficQuery.From(filter, values, null, allowedOnly ? Allowed : null), r => r.GetInt64(0), values.ToArray()).Single();
        }

        /// <summary>
        /// Blocked requests and warnings of the selection with their averages per period, and the
        /// category most acted on, the virus most found and the site (the application, over
        /// application traffic) most blocked.
        /// </summary>
        public FilteredActivityNuggets GetFilteredActivityNuggets(Filter filter)
        {
            var values = new List<object>();
            var nuggets = Database.Query("SELECT IFNULL(SUM(r.Action = 2), 0), IFNULL(SUM(r.Action IN (8, 16)), 0)" + TrafficQuery.From(filter, values, null, null),
                r => new FilteredActivityNuggets { BlockedHits = r.GetInt64(0), WarnedHits = r.GetInt64(1) }, values.ToArray()).Single();
            int periods = TrafficQuery.Periods(filter).Count;
            nuggets.BlockedHitsAverage = nuggets.BlockedHits / periods;
            nuggets.WarnedHitsAverage = nuggets.WarnedHits / periods;

            var category = Top(filter, "r.CategoryId", "Categories", Breach);
            nuggets.TopFilteredCategory = category.Item1;
            nuggets.TopFilteredCategoryHits = category.Item2;
            nuggets.TopFilteredCategoryHitsAverage = category.Item2 / periods;
            nuggets.TopFilteredCategoryUsers = category.Item3;
            var virus = Top(filter, "r.VirusId", "Viruses", "r.Threat = 1");
            nuggets.TopAVActivity = virus.Item1;
            nuggets.TopAVActivityHits = virus.Item2;
            nuggets.TopAVActivityHitsAverage = virus.Item2 / periods;
            nuggets.TopAVActivityUsers = virus.Item3;
            var site = filter.LogType == LogType.Application ? Top(filter, "r.ApplicationId", "Applications", "r.Action = 2") : Top(filter, "r.SiteId", "Sites", "r.Action = 2");
            nuggets.TopBlockedWebsite = site.Item1;
            nuggets.TopBlockedWebsiteHits = site.Item2;
            nuggets.TopBlockedWebsiteHitsAverage = site.Item2 / periods;
            nuggets.TopBlockedWebsiteUsers = site.Item3;
            return nuggets;
        }

        /// <summary>
        /// One series per policy of the requests policies acted on (at least one series).
        /// </summary>
        public IEnumerable<FilteredActivityChartData> GetFilteredActivityChartDataByPolicy(Filter filter)
        {
            return BreachSeries(filter, FilterType.ActivityPolicyName);
        }

        /// <summary>
        /// One series per action of the requests policies acted on (at least one series).
        /// </summary>
        public IEnumerable<FilteredActivityChartData> GetFilteredActivityChartDataByPolicyAction(Filter filter)
        {
            return BreachSeries(filter, FilterType.ActivityPolicyAction);
        }

        /// <summary>
        /// One series per policy type of the requests policies acted on (at least one series).
        /// </summary>
        public IEnumerable<FilteredActivityChartData> GetFilteredActivityChartDataByPolicyType(Filter filter)
        {
            return BreachSeries(filter, FilterType.ActivityPolicyType);
        }

        /// <summary>
        /// The requests per period: of the selection and condition, or of everyone in the period.
        /// </summary>
        private static List<ChartData> Chart(Filter filter, string condition, bool selected)
        {
            var values = new List<object>();
            string sql = "SELECT " + TrafficQuery.Period(filter, "r") + ", COUNT(*)" + TrafficQuery.From(filter, values, null, condition, string.Empty, selected) + " GROUP BY 1";
            return TrafficQuery.Points(filter, Database.Query(sql, r => new KeyValuePair<string, long>(r.GetString(0), r.GetInt64(1)), values.ToArray()));
        }

        /// <summary>
        /// The named entity (column of r, table of names) with the most requests of the selection
        /// under the condition: its name (N/A when none), requests and distinct users.
        /// </summary>
        private static Tuple<string, long, long> Top(Filter filter, string column, string table, string condition)
        {
            var values = new List<object>();
            string sql = "SELECT g.Name, COUNT(*), COUNT(DISTINCT r.UserId) FROM WebRequests r JOIN " + table + " g ON g.Id = " + column +
                         " WHERE " + TrafficQuery.Where(filter, values, "r") + TrafficQuery.Selection(filter, values, "r") + " AND " + condition +
                         " GROUP BY g.Id ORDER BY 2 DESC, 1 LIMIT 1";
            return Database.Query(sql, r => Tuple.Create(r.GetString(0), r.GetInt64(1), r.GetInt64(2)), values.ToArray()).SingleOrDefault()
                   ?? Tuple.Create(Resources.Resources.NA, 0L, 0L);
        }

        /// <summary>
        /// One series per group (policy, action or type) of the requests policies acted on, the
        /// largest first; a single empty series when there are none.
        /// </summary>
        private static IEnumerable<FilteredActivityChartData> BreachSeries(Filter filter, FilterType type)
        {
            var values = new List<object>();
            var group = TrafficQuery.Group(type, values);
            string sql = "SELECT " + group.Name + ", " + TrafficQuery.Period(filter, "r") + ", COUNT(*)" + TrafficQuery.From(filter, values, group, Breach) + " GROUP BY 1, 2";
            var series = Database.Query(sql, r => new { Name = r.GetString(0), Point = new KeyValuePair<string, long>(r.GetString(1), r.GetInt64(2)) }, values.ToArray())
                                 .GroupBy(row => row.Name)
                                 .OrderByDescending(rows => rows.Sum(row => row.Point.Value))
                                 .Select(rows => new FilteredActivityChartData { Name = rows.Key, ChartData = TrafficQuery.Points(filter, rows.Select(row => row.Point)) })
                                 .ToList();
            if (series.Count == 0)
            {
                series.Add(new FilteredActivityChartData { Name = Resources.Resources.Breaches, ChartData = TrafficQuery.Points(filter, new KeyValuePair<string, long>[0]) });
            }
            return series;
        }

        public string GetAppCategoryName(int id)
        {
            return TrafficQuery.Name("ApplicationCategories", id);
        }

        public string GetApplicationName(int id)
        {
            return TrafficQuery.Name("Applications", id);
        }

        /// <summary>
        /// As GetActivityStatistics, over the traffic of the grouping: all of it, websites or
        /// applications (it sets filter.LogType).
        /// </summary>
        public IEnumerable<ActivityStatistic> GetActivityStatistics(Filter filter, MainGroupingType grouping, bool allowedOnly)
        {
            filter.LogType = Traffic(grouping);
            return GetActivityStatistics(filter, allowedOnly);
        }

        /// <summary>
        /// As GetFilteredActivityStatistics, over the traffic of the grouping: all of it, websites
        /// or applications (it sets filter.LogType).
        /// </summary>
        public IEnumerable<FilteredActivityStatistic> GetFilteredActivityStatistics(Filter filter, MainGroupingType grouping, BlockedInfoType info)
        {
            filter.LogType = Traffic(grouping);
            return GetFilteredActivityStatistics(filter, info);
        }

        /// <summary>
        /// One series per entity of filter.Type (user, category, site or application, ...) of the
        /// requests policies acted on, the largest first; one series of them all for the log
        /// (at least one series).
        /// </summary>
        public IEnumerable<FilteredActivityChartData> GetFilteredActivityChartByEntitiy(Filter filter)
        {
            if (filter.Type == FilterType.Entity)
            {
                return new[] { new FilteredActivityChartData { Name = Resources.Resources.Breaches, ChartData = Chart(filter, Breach, true) } };
            }
            return BreachSeries(filter, filter.Type);
        }

        private static LogType Traffic(MainGroupingType grouping)
        {
            return grouping == MainGroupingType.Websites ? LogType.Web : grouping == MainGroupingType.Applications ? LogType.Application : LogType.All;
        }
    }
}
