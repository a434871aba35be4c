/*
 * Computes the security page's figures from WebRequests rows that carry a threat, and every query
 * appends the Hits condition after its period and selection conditions. Each query is built as
 * text in the order TrafficQuery.Where, Selection, Search, OrderBy and Page are called. Each of
 * these calls adds its parameters to one values list, which is converted to an array last.
 * GetCount uses the same EntityGrouping join and search column as the listing whose rows it
 * counts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LANDETRO.WebMonitor.UI.Services.Dal;
using LANDETRO.WebMonitor.UI.Services.Models;

namespace LANDETRO.WebMonitor.UI.Services.DataProvider
{
    /// <summary>
    /// Data of the dashboard's security page, computed from the logged traffic. A security hit is
    /// a request with a threat: an infected file, a malicious or a phishing site.
    /// </summary>
    public class DashboardSecurityPageDataProvider
    {
        /// <summary>
        /// Starts with a space and AND, so it can follow the WHERE conditions directly.
        /// </summary>
        private const string Hits = " AND r.Threat > 0";

        /// <summary>
        /// Each name lookup differs only in the table name passed to TrafficQuery.Name with the id.
        /// </summary>
        public string GetVirusName(int id)
        {
            return TrafficQuery.Name("Viruses", id);
        }

        public string GetPolicyName(int id)
        {
            return TrafficQuery.Name("LoggedPolicies", id);
        }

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
        /// Infected files, malicious and phishing sites in the period and selection, their average
        /// per period of the time scale and their points, and the virus found most often.
        /// </summary>
        public SecurityPageNuggets GetSecurityNuggets(Filter filter)
        {
            var values = new List<object>();
            // The WHERE text is built once, and both queries below reuse it with the same values
            // array, so its parameters need no clearing.
            string where = TrafficQuery.Where(filter, values, "r") + TrafficQuery.Selection(filter, values, "r") + Hits;
            // Groups by the first 13 characters of the stored time, and TrafficQuery.Hour turns
            // each key back into an hour for the charts. The totals are the sums of these hourly
            // counts.
            var hours = Database.Query("SELECT substr(r.Time, 1, 13), SUM(r.Threat = 1), SUM(r.Threat = 2), SUM(r.Threat = 3) FROM WebRequests r WHERE " + where + " GROUP BY 1",
                                       r => new { Hour = TrafficQuery.Hour(r.GetString(0)), Infected = r.GetInt64(1), Malicious = r.GetInt64(2), Phishing = r.GetInt64(3) }, values.ToArray());
            // TopVirus is the virus with the most hits, and a tie goes to the name that sorts
            // first. FirstOrDefault leaves it null when no hit has a virus.
            var nuggets = new SecurityPageNuggets
            {
                InfectedFiles = hours.Sum(h => h.Infected),
                MaliciosSites = hours.Sum(h => h.Malicious),
                PhishingSites = hours.Sum(h => h.Phishing),
                InfectedFilesChartData = TrafficQuery.Chart(filter, hours.Select(h => Tuple.Create(h.Hour, h.Infected))),
                MaliciosSitesChartData = TrafficQuery.Chart(filter, hours.Select(h => Tuple.Create(h.Hour, h.Malicious))),
                PhishingSitesChartData = TrafficQuery.Chart(filter, hours.Select(h => Tuple.Create(h.Hour, h.Phishing))),
                TopVirus = Database.Query("SELECT v.Name FROM WebRequests r JOIN Viruses v ON v.Id = r.VirusId WHERE " + where +
                                          " GROUP BY v.Id ORDER BY COUNT(*) DESC, v.Name LIMIT 1", r => r.GetString(0), values.ToArray()).FirstOrDefault()
            };
            // The floor of 1 avoids dividing by zero when the chart has no points. The infected
            // chart's point count serves for all three averages.
            int periods = Math.Max(1, nuggets.InfectedFilesChartData.Count());
            // The cast keeps fractions: 10 hits over 4 periods average 2.5, not 2.
            nuggets.InfectedFilesAverage = (double)nuggets.InfectedFiles / periods;
            nuggets.MaliciosSitesAverage = (double)nuggets.MaliciosSites / periods;
            nuggets.PhishingSitesAverage = (double)nuggets.PhishingSites / periods;
            return nuggets;
        }

        /// <summary>
        /// The page of viruses, policies, categories, domains, sites or users (filter.Type) whose
        /// name holds the search text, with their security hits by kind and the number of users
        /// they came from.
        /// </summary>
        public IEnumerable<SecurityStatistic> GetSecurityStatistics(Filter filter)
        {
            var values = new List<object>();
            // EntityGrouping gives the table that is joined as n and the WebRequests column
            // holding its id.
            var grouping = TrafficQuery.EntityGrouping(filter.Type);
            // A sort column missing from this map, Default among them, falls back to COUNT(*), the
            // total hits. All name-like sort columns map to n.Name.
            var columns = new Dictionary<SortColumn, string>
            {
                { SortColumn.Name, "n.Name" }, { SortColumn.VirusName, "n.Name" }, { SortColumn.SecurityName, "n.Name" },
                { SortColumn.Infected, "SUM(r.Threat = 1)" }, { SortColumn.Malicious, "SUM(r.Threat = 2)" }, { SortColumn.Phishing, "SUM(r.Threat = 3)" },
                { SortColumn.Users, "COUNT(DISTINCT r.UserId)" }
            };
            // Parameters are added in text order: period, selection, name search, then paging.
            // OrderBy gets n.Id as a tie-breaker, so equal values keep a fixed order across pages.
            string sql = "SELECT n.Id, n.Name, COUNT(*), SUM(r.Threat = 1), SUM(r.Threat = 2), SUM(r.Threat = 3), COUNT(DISTINCT r.UserId) FROM WebRequests r JOIN " +
                         grouping.Item1 + " n ON n.Id = r." + grouping.Item2 + " WHERE " + TrafficQuery.Where(filter, values, "r") + TrafficQuery.Selection(filter, values, "r") + Hits +
                         TrafficQuery.Search(filter, values, "n.Name") + " GROUP BY n.Id" +
                         TrafficQuery.OrderBy(filter, columns.ContainsKey(filter.SortColumn) ? columns[filter.SortColumn] : "COUNT(*)", "n.Id") + TrafficQuery.Page(filter, values);
            // COUNT(*) becomes Breached, while the per-kind sums and the user count are read as
            // 32-bit values.
            return Database.Query(sql, r => new SecurityStatistic
            {
                Id = r.GetInt64(0),
                Name = r.GetString(1),
                Breached = r.GetInt64(2),
                Infected = r.GetInt32(3),
                Malicious = r.GetInt32(4),
                Phishing = r.GetInt32(5),
                Users = r.GetInt32(6)
            }, values.ToArray());
        }

        /// <summary>
        /// All security hits of the period and selection.
        /// </summary>
        public long GetTotalSecurityHits(Filter filter)
        {
            var values = new List<object>();
            // Unlike GetCount, no search text applies here, so the result is the total of all
            // hits.
            return Database.Query("SELECT COUNT(*) FROM WebRequests r WHERE " + TrafficQuery.Where(filter, values, "r") + TrafficQuery.Selection(filter, values, "r") + Hits,
                                  r => r.GetInt64(0), values.ToArray()).Single();
        }

        /// <summary>
        /// The number of entities GetSecurityStatistics lists, or of hits GetWebRequests lists
        /// when filter.Type is Weblog.
        /// </summary>
        public int GetCount(Filter filter)
        {
            var values = new List<object>();
            string where = TrafficQuery.Where(filter, values, "r") + TrafficQuery.Selection(filter, values, "r") + Hits;
            var grouping = TrafficQuery.EntityGrouping(filter.Type);
            // Without a grouping the hits themselves are counted with the URL search, as
            // GetWebRequests lists them. With one, distinct joined ids are counted with the name
            // search, one per row of GetSecurityStatistics.
            string sql = grouping == null
                ? "SELECT COUNT(*) FROM WebRequests r WHERE " + where + TrafficQuery.Search(filter, values, "r.Url")
                : "SELECT COUNT(DISTINCT n.Id) FROM WebRequests r JOIN " + grouping.Item1 + " n ON n.Id = r." + grouping.Item2 + " WHERE " + where + TrafficQuery.Search(filter, values, "n.Name");
            return (int)Database.Query(sql, r => r.GetInt64(0), values.ToArray()).Single();
        }

        /// <summary>
        /// The page of security hits of the period and selection whose URL holds the search text,
        /// each with its kind (BasicPolicyType).
        /// </summary>
        public IEnumerable<WebRequestData> GetWebRequests(Filter filter, PageType pageType)
        {
            var values = new List<object>();
            // An unmapped sort column falls back to r.Time, with r.Id breaking ties.
            var columns = new Dictionary<SortColumn, string>
            {
                { SortColumn.SecurityName, "r.Url" }, { SortColumn.WeblogADUser, "u.Name" }, { SortColumn.WeblogIp, "r.Ip" },
                { SortColumn.WeblogReputationIndex, "r.ReputationIndex" }, { SortColumn.WeblogBasicPolicyType, "r.Threat" }
            };
            // The LEFT JOIN keeps hits without a user, and their user name is then null.
            string sql = "SELECT r.Url, r.Time, u.Name, r.Ip, r.ReputationIndex, r.Threat FROM WebRequests r LEFT JOIN Users u ON u.Id = r.UserId WHERE " +
                         TrafficQuery.Where(filter, values, "r") + TrafficQuery.Selection(filter, values, "r") + Hits + TrafficQuery.Search(filter, values, "r.Url") +
                         TrafficQuery.OrderBy(filter, columns.ContainsKey(filter.SortColumn) ? columns[filter.SortColumn] : "r.Time", "r.Id") + TrafficQuery.Page(filter, values);
            // A NULL ReputationIndex becomes 0, and the Threat value is cast straight to
            // BasicPolicyType.
            return Database.Query(sql, r => new WebRequestData
            {
                URL = r.GetString(0),
                Timestamp = r.GetDateTime(1),
                User = new NamedEntity { Name = r.IsDBNull(2) ? null : r.GetString(2) },
                Ip = new NamedEntity { Name = r.IsDBNull(3) ? null : r.GetString(3) },
                ReputationIndex = r.IsDBNull(4) ? 0 : r.GetInt32(4),
                BasicPolicyType = (BasicPolicyType)r.GetInt32(5)
            }, values.ToArray());
        }
    }
}
