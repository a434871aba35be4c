using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using LANDETRO.WebMonitor.UI.Services.Dal;
using LANDETRO.WebMonitor.UI.Services.DataProvider;
using LANDETRO.WebMonitor.UI.Services.Models;

namespace LANDETRO.WebMonitor.UI.Services
{
    /// <summary>
    /// The insights (and the home page's bandwidth figures), computed from the logged web requests
    /// of the users the viewer may see. A time scale's period is one hour, day, week or month back
    /// from now (ThisPeriod: today). Its trend has one point per hour of the last 24, per day of
    /// the last 7, per week (from Sunday) of the last 4 or per month of the last 12, the current
    /// one last (ThisPeriod: as Day); its average is the trend's total over its number of points.
    /// </summary>
    public class WebInsightsService
    {
        /// <summary>
        /// The metric's total in the period of the filter's time scale, and its two parts.
        /// </summary>
        public InsightValue GetNuggetValue(WebInsightsFilter filter)
        {
            DateTime now = DateTime.Now;
            var values = new List<object>();
            return Database.Query("SELECT " + Sums(filter.Metrics, false) + " FROM WebRequests r WHERE " + Where(filter.Metrics, PeriodStart(filter.TimeScale, now), now, filter.ViewDataForUsers, values),
                r => new InsightValue { Total = r.GetInt64(0), SitesorMalicious = r.GetInt64(1), AppsOrInfected = r.GetInt64(2) }, values.ToArray()).Single();
        }

        /// <summary>
        /// The metric's average per hour, day, week or month (per day for ThisPeriod) over the
        /// points of the time scale's trend.
        /// </summary>
        public long GetAverage(WebInsightsFilter filter)
        {
            var trend = GetTrends(filter);
            return trend.Sum(point => point.Series0) / trend.Count();
        }

        /// <summary>
        /// The metric per hour, day, week or month of the time scale's trend, oldest first.
        /// </summary>
        public IEnumerable<InsightTrend> GetTrends(WebInsightsFilter filter)
        {
            TimeScale scale = filter.TimeScale == TimeScale.ThisPeriod ? TimeScale.Day : filter.TimeScale;
            int count = scale == TimeScale.Hour ? 24 : scale == TimeScale.Day ? 7 : scale == TimeScale.Week ? 4 : 12;
            return Series(filter.Metrics, filter.ViewDataForUsers, scale, Step(scale, TrafficQuery.PeriodStart(scale, DateTime.Now), 1 - count), count);
        }

        /// <summary>
        /// The metric per day, Sunday to Saturday, of this week or the previous one.
        /// </summary>
        public IEnumerable<InsightTrend> GetWeekReport(Metric metric, WeekType weekType, IEnumerable<long> viewDataForUsers)
        {
            DateTime sunday = TrafficQuery.PeriodStart(TimeScale.Week, DateTime.Now).AddDays(weekType == WeekType.PreviousWeek ? -7 : 0);
            return Series(metric, viewDataForUsers, TimeScale.Day, sunday, 7);
        }

        /// <summary>
        /// The count users with the highest total of the metric in the period, highest first, with
        /// their website and application parts.
        /// </summary>
        public IEnumerable<TopUserInsight> GetTopUserData(WebInsightsFilter filter, int count)
        {
            DateTime now = DateTime.Now;
            var values = new List<object>();
            string where = Where(filter.Metrics, PeriodStart(filter.TimeScale, now), now, filter.ViewDataForUsers, values);
            return Database.Query("SELECT u.Id, u.Name, " + Sums(filter.Metrics, false) + " FROM WebRequests r JOIN Users u ON u.Id = r.UserId WHERE " + where + " GROUP BY u.Id, u.Name ORDER BY 3 DESC, u.Name LIMIT " + TrafficQuery.Add(values, count),
                r => new TopUserInsight { ID = r.GetInt64(0), UserName = r.GetString(1), Values = Tuple.Create(r.GetInt64(2), r.GetInt64(3), r.GetInt64(4)) }, values.ToArray());
        }

        /// <summary>
        /// The six users with the most requests to unproductive categories in the time scale's
        /// period, most first. Each carries every unproductive category that any of them visited,
        /// in the same order (most requests first), with 0 where the user has none.
        /// </summary>
        public IEnumerable<TopUnproductiveUserInsight> GetTopUnproductiveUserData(TimeScale timeScale, IEnumerable<long> viewDataForUsers)
        {
            DateTime now = DateTime.Now;
            var values = new List<object>();
            string where = Where(Metric.UnProductiveHits, PeriodStart(timeScale, now), now, viewDataForUsers, values);
            var rows = Database.Query("SELECT u.Id, u.Name, c.Id, c.Name, COUNT(*) FROM WebRequests r JOIN Users u ON u.Id = r.UserId JOIN Categories c ON c.Id = r.CategoryId WHERE " + where + " GROUP BY u.Id, u.Name, c.Id, c.Name",
                r => new { UserId = r.GetInt64(0), UserName = r.GetString(1), CategoryId = r.GetInt64(2), CategoryName = r.GetString(3), Hits = r.GetInt64(4) }, values.ToArray());
            var users = rows.GroupBy(row => new { row.UserId, row.UserName }).OrderByDescending(user => user.Sum(row => row.Hits)).ThenBy(user => user.Key.UserName).Take(6).ToList();
            var categories = users.SelectMany(user => user).GroupBy(row => new { row.CategoryId, row.CategoryName }).OrderByDescending(category => category.Sum(row => row.Hits)).ThenBy(category => category.Key.CategoryName).Select(category => category.Key).ToList();
            return users.Select(user => new TopUnproductiveUserInsight
            {
                ID = user.Key.UserId,
                UserName = user.Key.UserName,
                Value = user.Sum(row => row.Hits),
                UnproductiveCategoryData = categories.Select(category => new UnproductiveCategoryInsight { ID = category.CategoryId, Name = category.CategoryName, Value = user.Where(row => row.CategoryId == category.CategoryId).Sum(row => row.Hits) }).ToList()
            }).ToList();
        }

        /// <summary>
        /// The metric per point of count hours, days, weeks or months from first.
        /// </summary>
        private static IEnumerable<InsightTrend> Series(Metric metric, IEnumerable<long> users, TimeScale scale, DateTime first, int count)
        {
            // Rows are summed per hour (Hour) or per day in SQL, and those into the points here.
            string format = scale == TimeScale.Hour ? "yyyy-MM-dd HH" : "yyyy-MM-dd";
            var values = new List<object>();
            var rows = Database.Query("SELECT substr(r.Time, 1, " + format.Length + "), " + Sums(metric, true) + " FROM WebRequests r WHERE " + Where(metric, first, Step(scale, first, count).AddTicks(-1), users, values) + " GROUP BY 1",
                r => new { Start = TrafficQuery.PeriodStart(scale, DateTime.ParseExact(r.GetString(0), format, CultureInfo.InvariantCulture)), Total = r.GetInt64(1), First = r.GetInt64(2), Second = r.GetInt64(3) }, values.ToArray());
            return Enumerable.Range(0, count).Select(i => Step(scale, first, i)).Select(start => new InsightTrend
            {
                TimeStamp = start,
                Series0 = rows.Where(row => row.Start == start).Sum(row => row.Total),
                Series1 = rows.Where(row => row.Start == start).Sum(row => row.First),
                Series2 = rows.Where(row => row.Start == start).Sum(row => row.Second)
            }).ToList();
        }

        /// <summary>
        /// The rows (alias r) from start to end of the given users (none: all) that the metric
        /// counts: blocked requests, requests with a security verdict, requests to unproductive
        /// categories, or every request.
        /// </summary>
        private static string Where(Metric metric, DateTime start, DateTime end, IEnumerable<long> users, List<object> values)
        {
            string sql = TrafficQuery.Where(new Filter { DateRange = new DateRange { StartDate = start, EndDate = end }, ViewDataForUsers = users }, values, "r");
            switch (metric)
            {
                case Metric.BlockedHits:
                    return sql + " AND r.Action = 2";
                case Metric.SecurityHits:
                    return sql + " AND r.Threat <> 0";
                case Metric.UnProductiveHits:
                    return sql + " AND r.CategoryId IN (SELECT CategoryId FROM UnproductiveCategories)";
                default:
                    return sql;
            }
        }

        /// <summary>
        /// Three SQL sums over the rows r: the metric's total and its parts, download and upload for
        /// a bandwidth series, malicious or phishing sites and infected files for security, else
        /// websites and applications. Bytes, requests, or surf time in minutes.
        /// </summary>
        private static string Sums(Metric metric, bool series)
        {
            string value = metric == Metric.Bandwidth ? "r.BytesDown + r.BytesUp" : metric == Metric.Download ? "r.BytesDown" : metric == Metric.Upload ? "r.BytesUp" : metric == Metric.SurfTime ? "r.SurfSeconds" : "1";
            string per = metric == Metric.SurfTime ? " / 60" : string.Empty;
            Func<string, string, string> sum = (part, condition) => "COALESCE(SUM(CASE WHEN " + condition + " THEN " + part + " ELSE 0 END), 0)" + per;
            if (series && metric == Metric.Bandwidth)
            {
                return sum(value, "1") + ", " + sum("r.BytesDown", "1") + ", " + sum("r.BytesUp", "1");
            }
            if (metric == Metric.SecurityHits)
            {
                return sum(value, "1") + ", " + sum(value, "r.Threat IN (2, 3)") + ", " + sum(value, "r.Threat = 1");
            }
            return sum(value, "1") + ", " + sum(value, "r.ApplicationId IS NULL") + ", " + sum(value, "r.ApplicationId IS NOT NULL");
        }

        /// <summary>
        /// The time count hours, days, weeks or months later (earlier when negative).
        /// </summary>
        private static DateTime Step(TimeScale scale, DateTime time, int count)
        {
            switch (scale)
            {
                case TimeScale.Hour:
                    return time.AddHours(count);
                case TimeScale.Week:
                    return time.AddDays(7 * count);
                case TimeScale.Month:
                    return time.AddMonths(count);
                default:
                    return time.AddDays(count);
            }
        }

        /// <summary>
        /// The start of the time scale's period: one unit back from now, or today's midnight.
        /// </summary>
        private static DateTime PeriodStart(TimeScale scale, DateTime now)
        {
            return scale == TimeScale.ThisPeriod ? now.Date : Step(scale, now, -1);
        }
    }
}
