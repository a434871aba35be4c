using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using LANDETRO.WebMonitor.UI.Services.Dal;
using LANDETRO.WebMonitor.UI.Services.Models;

namespace LANDETRO.WebMonitor.UI.Services
{
    /// <summary>
    /// Live figures of the gateway for the home page, of every user: what goes on now (table
    /// LiveConnections, the connections open at this moment) and what was logged today (table
    /// WebRequests). A web session is a client (user, else address) browsing.
    /// </summary>
    public class JustInTimeService
    {
        private const int TopCount = 10;
        private const string Client = "COALESCE(UserId, Ip)";

        /// <summary>
        /// Clients with open connections; clients seen today (logged or connected now); the most
        /// clients in one hour of today (or now, when more are connected), and when.
        /// </summary>
        public WebSessionsData GetWebSessionsData()
        {
            var data = new WebSessionsData
            {
                CurrentWebSessions = Scalar("SELECT COUNT(DISTINCT " + Client + ") FROM LiveConnections WHERE EndTime IS NULL"),
                TotalWebSessions = Scalar("SELECT COUNT(*) FROM (SELECT " + Client + " FROM WebRequests WHERE Time >= @p0 UNION SELECT " + Client + " FROM LiveConnections WHERE EndTime IS NULL)", DateTime.Today),
                PeakWebSessionsTimeStamp = DateTime.Today
            };
            var peak = Database.Query("SELECT substr(Time, 1, 13), COUNT(DISTINCT " + Client + ") FROM WebRequests WHERE Time >= @p0 GROUP BY 1 ORDER BY 2 DESC, 1 LIMIT 1",
                r => Tuple.Create(DateTime.ParseExact(r.GetString(0), "yyyy-MM-dd HH", CultureInfo.InvariantCulture), r.GetInt64(1)), DateTime.Today).FirstOrDefault();
            if (peak != null)
            {
                data.PeakWebSessionsTimeStamp = peak.Item1;
                data.PeakWebSessions = peak.Item2;
            }
            if (data.CurrentWebSessions > data.PeakWebSessions)
            {
                data.PeakWebSessions = data.CurrentWebSessions;
                data.PeakWebSessionsTimeStamp = DateTime.Now;
            }
            return data;
        }

        /// <summary>
        /// Bytes down and up logged today; the open connections' bytes per second, each split
        /// between down and up as its bytes so far are; their average latency (0 when none is open).
        /// </summary>
        public LiveBandwidthData GetBandwidthData()
        {
            var data = Database.Query("SELECT COALESCE(SUM(BytesDown), 0), COALESCE(SUM(BytesUp), 0) FROM WebRequests WHERE Time >= @p0",
                r => new LiveBandwidthData { TotalDownload = r.GetInt64(0), TotalUpload = r.GetInt64(1) }, DateTime.Today).Single();
            var throughput = Database.Query("SELECT CAST(COALESCE(SUM(Throughput * 1.0 * BytesDown / (BytesDown + BytesUp)), 0) AS INTEGER), " +
                                            "CAST(COALESCE(SUM(Throughput * 1.0 * BytesUp / (BytesDown + BytesUp)), 0) AS INTEGER) FROM LiveConnections WHERE EndTime IS NULL AND BytesDown + BytesUp > 0",
                r => Tuple.Create(r.GetInt64(0), r.GetInt64(1))).Single();
            data.DownloadThroughput = throughput.Item1;
            data.UploadThroughput = throughput.Item2;
            data.LatencyValue = Scalar("SELECT CAST(COALESCE(ROUND(AVG(Latency)), 0) AS INTEGER) FROM LiveConnections WHERE EndTime IS NULL");
            return data;
        }

        /// <summary>
        /// The users the gateway logged traffic for, each holding a seat since its first request.
        /// </summary>
        public IEnumerable<LicensedUser> GetLicensedUsers()
        {
            return Database.Query("SELECT u.Name, MIN(r.Time) FROM Users u JOIN WebRequests r ON r.UserId = u.Id GROUP BY u.Id",
                r => new LicensedUser { Value = r.GetString(0), TimeStamp = DateTime.Parse(r.GetString(1), CultureInfo.InvariantCulture) });
        }

        /// <summary>
        /// The gateway's policies, most blocked requests first (ties in the policies' order): the
        /// requests each blocked since its last change, when it became active as it is.
        /// </summary>
        public IEnumerable<BlockingRule> GetTopBlockingRules()
        {
            return new FilterRuleSettingsService().GetAllUnifiedPolicy().Select(p => new BlockingRule
            {
                Name = p.Name,
                ActiveSince = p.LastModified,
                IsEnabled = p.Enabled,
                Hits = Scalar("SELECT COUNT(*) FROM WebRequests r JOIN LoggedPolicies p ON p.Id = r.PolicyId WHERE r.Action = 2 AND p.Name = @p0 AND r.Time >= @p1", p.Name, p.LastModified)
            }).OrderByDescending(r => r.Hits).ToList();
        }

        /// <summary>
        /// Today's requests to malicious sites, to phishing sites, and with infected files.
        /// </summary>
        public WebSecurityStatus GetWebSecurityStatus()
        {
            return Database.Query("SELECT COALESCE(SUM(Threat = 2), 0), COALESCE(SUM(Threat = 3), 0), COALESCE(SUM(Threat = 1), 0) FROM WebRequests WHERE Time >= @p0",
                r => new WebSecurityStatus { TotalThreatAttempts = r.GetInt64(0), TotalPhishAttempts = r.GetInt64(1), TotalInfectionAttempts = r.GetInt64(2) }, DateTime.Today).Single();
        }

        /// <summary>
        /// Today's top users, web categories or web applications by bytes (down and up) or by
        /// number of users, largest first.
        /// </summary>
        public IEnumerable<TopEntity> GetTopEntities(TopCriteria criteria, TopMetric metric)
        {
            string join;
            switch (criteria)
            {
                case TopCriteria.ByUser:
                    join = "Users e ON e.Id = r.UserId";
                    break;
                case TopCriteria.ByWebCategory:
                    join = "Categories e ON e.Id = r.CategoryId";
                    break;
                default:
                    join = "Applications e ON e.Id = r.ApplicationId";
                    break;
            }
            string value = metric == TopMetric.ByUsers ? "COUNT(DISTINCT r.UserId)" : "SUM(r.BytesDown + r.BytesUp)";
            return Database.Query("SELECT e.Name, " + value + " FROM WebRequests r JOIN " + join + " WHERE r.Time >= @p0 GROUP BY e.Id ORDER BY 2 DESC, 1 LIMIT @p1",
                r => new TopEntity { Name = r.GetString(0), Value = r.GetInt64(1) }, DateTime.Today, TopCount);
        }

        private static long Scalar(string sql, params object[] values)
        {
            return Database.Query(sql, r => r.GetInt64(0), values).Single();
        }
    }
}
