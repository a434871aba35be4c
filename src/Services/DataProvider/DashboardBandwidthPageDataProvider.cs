using System;
using System.Collections.Generic;
using System.Linq;
using LANDETRO.WebMonitor.UI.Services.Dal;
using LANDETRO.WebMonitor.UI.Services.Models;

namespace LANDETRO.WebMonitor.UI.Services.DataProvider
{
    /// <summary>
    /// Data of the dashboard's bandwidth page, computed from the logged traffic.
    /// </summary>
    public class DashboardBandwidthPageDataProvider
    {
        public string GetCategoryName(int id)
        {
            return TrafficQuery.Name("Categories", id);
        }

        public string GetDomainName(int id)
        {
            return TrafficQuery.Name("Domains", id);
        }

        public string GetSiteName(int id)
        {
            return TrafficQuery.Name("Sites", id);
        }

        public string GetUserName(int id)
        {
            return TrafficQuery.Name("Users", id);
        }

        /// <summary>
        /// Bytes down and up in the period and selection, their average per period of the time
        /// scale and their points; the day with the most bytes of the type; the current month's
        /// bytes so far, extrapolated to the whole month.
        /// </summary>
        public BandwidthNuggets GetBandwidthNuggets(Filter filter, BandwidthType type)
        {
            var values = new List<object>();
            var hours = Database.Query("SELECT substr(r.Time, 1, 13), SUM(r.BytesDown), SUM(r.BytesUp) FROM WebRequests r WHERE " +
                                       TrafficQuery.Where(filter, values, "r") + TrafficQuery.Selection(filter, values, "r") + " GROUP BY 1",
                                       r => new { Hour = TrafficQuery.Hour(r.GetString(0)), Down = r.GetInt64(1), Up = r.GetInt64(2) }, values.ToArray());
            var nuggets = new BandwidthNuggets
            {
                Download = hours.Sum(h => h.Down),
                Upload = hours.Sum(h => h.Up),
                DownloadChartData = TrafficQuery.Chart(filter, hours.Select(h => Tuple.Create(h.Hour, h.Down))),
                UploadChartData = TrafficQuery.Chart(filter, hours.Select(h => Tuple.Create(h.Hour, h.Up))),
                PeakDay = DateTime.MinValue
            };
            int periods = Math.Max(1, nuggets.DownloadChartData.Count());
            nuggets.DownloadAverage = (double)nuggets.Download / periods;
            nuggets.UploadAverage = (double)nuggets.Upload / periods;

            var peak = hours.GroupBy(h => h.Hour.Date)
                            .Select(d => new { Day = d.Key, Bytes = d.Sum(h => type == BandwidthType.DownloadOnly ? h.Down : type == BandwidthType.UploadOnly ? h.Up : h.Down + h.Up) })
                            .OrderByDescending(d => d.Bytes).ThenBy(d => d.Day).FirstOrDefault();
            if (peak != null)
            {
                nuggets.PeakDay = peak.Day;
                nuggets.PeakDayBandwidth = peak.Bytes;
            }

            DateTime now = DateTime.Now;
            var month = new Filter { DateRange = new DateRange { StartDate = new DateTime(now.Year, now.Month, 1), EndDate = now }, ViewDataForUsers = filter.ViewDataForUsers };
            values.Clear();
            var sofar = Database.Query("SELECT COALESCE(SUM(r.BytesDown), 0), COALESCE(SUM(r.BytesUp), 0) FROM WebRequests r WHERE " +
                                       TrafficQuery.Where(month, values, "r") + TrafficQuery.Selection(filter, values, "r"),
                                       r => new { Down = r.GetInt64(0), Up = r.GetInt64(1) }, values.ToArray()).Single();
            nuggets.ProjectedDownload = (double)sofar.Down / now.Day * DateTime.DaysInMonth(now.Year, now.Month);
            nuggets.ProjectedUpload = (double)sofar.Up / now.Day * DateTime.DaysInMonth(now.Year, now.Month);
            return nuggets;
        }

        /// <summary>
        /// Bytes downloaded by everyone in the period.
        /// </summary>
        public long GetTotalDownloadSize(DateRange dateRange)
        {
            return Database.Query("SELECT COALESCE(SUM(BytesDown), 0) FROM WebRequests WHERE Time >= @p0 AND Time <= @p1", r => r.GetInt64(0), dateRange.StartDate, dateRange.EndDate).Single();
        }

        /// <summary>
        /// Bytes uploaded by everyone in the period.
        /// </summary>
        public long GetTotalUploadsSize(DateRange dateRange)
        {
            return Database.Query("SELECT COALESCE(SUM(BytesUp), 0) FROM WebRequests WHERE Time >= @p0 AND Time <= @p1", r => r.GetInt64(0), dateRange.StartDate, dateRange.EndDate).Single();
        }

        /// <summary>
        /// The page of categories, domains, sites or users (filter.Type) whose name holds the
        /// search text, with their bytes down, up and both, each as a share of all the bytes of
        /// the period and selection; for one direction, only requests that moved bytes that way.
        /// </summary>
        public IEnumerable<BandwidthStatistic> GetBandwidthStatistics(Filter filter, BandwidthType type)
        {
            var values = new List<object>();
            string where = TrafficQuery.Where(filter, values, "r") + TrafficQuery.Selection(filter, values, "r") + Direction(type);
            var total = Database.Query("SELECT COALESCE(SUM(r.BytesDown), 0), COALESCE(SUM(r.BytesUp), 0) FROM WebRequests r WHERE " + where,
                                       r => new { Down = r.GetInt64(0), Up = r.GetInt64(1) }, values.ToArray()).Single();

            var grouping = TrafficQuery.EntityGrouping(filter.Type);
            string sql = "SELECT n.Id, n.Name, SUM(r.BytesDown), SUM(r.BytesUp) FROM WebRequests r JOIN " + grouping.Item1 + " n ON n.Id = r." + grouping.Item2 +
                         " WHERE " + where + TrafficQuery.Search(filter, values, "n.Name") + " GROUP BY n.Id" +
                         TrafficQuery.OrderBy(filter, filter.SortColumn == SortColumn.Name ? "n.Name" : filter.SortColumn == SortColumn.Download ? "SUM(r.BytesDown)" : filter.SortColumn == SortColumn.Upload ? "SUM(r.BytesUp)" : "SUM(r.BytesDown + r.BytesUp)", "n.Id") +
                         TrafficQuery.Page(filter, values);
            Func<long, long, double> percent = (part, all) => all == 0 ? 0 : part * 100.0 / all;
            return Database.Query(sql, r => new BandwidthStatistic
            {
                Id = r.GetInt64(0),
                Name = r.GetString(1),
                Download = r.GetInt64(2),
                Upload = r.GetInt64(3),
                Bandwidth = r.GetInt64(2) + r.GetInt64(3),
                DownloadPercent = percent(r.GetInt64(2), total.Down),
                UploadPercent = percent(r.GetInt64(3), total.Up),
                BandwidthPercent = percent(r.GetInt64(2) + r.GetInt64(3), total.Down + total.Up)
            }, values.ToArray());
        }

        /// <summary>
        /// The number of entities GetBandwidthStatistics lists, or of requests
        /// GetWebRequests lists when filter.Type is BandwidthLog.
        /// </summary>
        public int GetCount(Filter filter, BandwidthType type)
        {
            var values = new List<object>();
            string where = TrafficQuery.Where(filter, values, "r") + TrafficQuery.Selection(filter, values, "r") + Direction(type);
            var grouping = TrafficQuery.EntityGrouping(filter.Type);
            string sql = grouping == null
                ? "SELECT COUNT(*) FROM WebRequests r WHERE " + where + TrafficQuery.Search(filter, values, "r.Url")
                : "SELECT COUNT(DISTINCT n.Id) FROM WebRequests r JOIN " + grouping.Item1 + " n ON n.Id = r." + grouping.Item2 + " WHERE " + where + TrafficQuery.Search(filter, values, "n.Name");
            return (int)Database.Query(sql, r => r.GetInt64(0), values.ToArray()).Single();
        }

        /// <summary>
        /// The page of requests of the period and selection whose URL holds the search text; with
        /// a constraint, only those that moved bytes in its direction.
        /// </summary>
        public IEnumerable<WebRequestData> GetWebRequests(Filter filter, PageType pageType, BandwidthConstraints constraints)
        {
            var values = new List<object>();
            var columns = new Dictionary<SortColumn, string>
            {
                { SortColumn.URL, "r.Url" }, { SortColumn.User, "u.Name" }, { SortColumn.IP, "r.Ip" },
                { SortColumn.Download, "r.BytesDown" }, { SortColumn.Upload, "r.BytesUp" }
            };
            string sql = "SELECT r.Url, r.Time, u.Name, r.Ip, r.BytesDown, r.BytesUp FROM WebRequests r LEFT JOIN Users u ON u.Id = r.UserId WHERE " +
                         TrafficQuery.Where(filter, values, "r") + TrafficQuery.Selection(filter, values, "r") +
                         Direction(constraints == BandwidthConstraints.NonZeroDownloadOnly ? BandwidthType.DownloadOnly : constraints == BandwidthConstraints.NonZeroUploadOnly ? BandwidthType.UploadOnly : BandwidthType.All) +
                         TrafficQuery.Search(filter, values, "r.Url") +
                         TrafficQuery.OrderBy(filter, columns.ContainsKey(filter.SortColumn) ? columns[filter.SortColumn] : "r.Time", "r.Id") + TrafficQuery.Page(filter, values);
            return Database.Query(sql, r => new WebRequestData
            {
                URL = r.GetString(0),
                Timestamp = r.GetDateTime(1),
                User = new NamedEntity { Name = r.IsDBNull(2) ? null : r.GetString(2) },
                Ip = new NamedEntity { Name = r.IsDBNull(3) ? null : r.GetString(3) },
                BytesDownloaded = r.GetInt64(4),
                BytesUploaded = r.GetInt64(5)
            }, values.ToArray());
        }

        /// <summary>
        /// The condition that a request moved bytes in the type's direction; nothing for All.
        /// </summary>
        private static string Direction(BandwidthType type)
        {
            return type == BandwidthType.DownloadOnly ? " AND r.BytesDown > 0" : type == BandwidthType.UploadOnly ? " AND r.BytesUp > 0" : string.Empty;
        }
    }
}
