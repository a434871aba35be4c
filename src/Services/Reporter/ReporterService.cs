/*
 * Turns a stored report definition into the tables, layout path and date parameters that a report
 * viewer needs. GetReportData looks up the report and picks its period. It then follows the
 * template chain in Templates: the report's own template first, then each subreport named in slot
 * 5. For each template it builds one SQL query from the shared joins in From, the conditions from
 * Where, and the template's columns, grouping, order and row limit. Each query has its own values
 * list, which Add fills in the same order as the @p placeholders it returns. Load binds those
 * values by index and reads every row into an untyped DataTable.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using LANDETRO.WebMonitor.UI.Common.Extensions;
using LANDETRO.WebMonitor.UI.Services.Dal;
using LANDETRO.WebMonitor.UI.Services.Models;
using Stubs.Servers;

namespace LANDETRO.WebMonitor.UI.Services.Reporter
{
    /// <summary>
    /// Runs a stored report definition over the logged web requests. The report's template
    /// (TemplateID) names its layout file (ReportLayouts\{template}.rdlc) and the query of its
    /// table; a template with a subreport also fills the subreport's table.
    /// </summary>
    public class ReporterService
    {
        /// <summary>
        /// Every template selects from WebRequests w with LEFT JOINs, so a request with no user,
        /// site, category, policy or similar still counts, and the unmatched lookup columns come
        /// back NULL. The aliases defined here (u, s, d, c, a, ac, p, v, se, st) are the ones
        /// Templates and Where use.
        /// </summary>
        private const string From = " FROM WebRequests w LEFT JOIN Users u ON u.Id = w.UserId LEFT JOIN Sites s ON s.Id = w.SiteId" +
            " LEFT JOIN Domains d ON d.Id = w.DomainId LEFT JOIN Categories c ON c.Id = w.CategoryId" +
            " LEFT JOIN Applications a ON a.Id = w.ApplicationId LEFT JOIN ApplicationCategories ac ON ac.Id = a.CategoryId" +
            " LEFT JOIN LoggedPolicies p ON p.Id = w.PolicyId LEFT JOIN Viruses v ON v.Id = w.VirusId" +
            " LEFT JOIN SearchEngines se ON se.Id = w.SearchEngineId LEFT JOIN SearchTerms st ON st.Id = w.SearchTermId";

        /// <summary>
        /// Shared by the Activity and Security columns; an Action code not listed here yields a
        /// NULL label.
        /// </summary>
        private const string Action = "CASE w.Action WHEN 1 THEN 'Allowed' WHEN 2 THEN 'Blocked' WHEN 4 THEN 'Limited' WHEN 8 THEN 'Warned' WHEN 16 THEN 'Warned and continued' END AS Action";

        // Per template: the table (the layout's data set), its columns ({0}: the bytes a bandwidth
        // report is on), the rows it takes, its grouping, its order, and its subreport template.
        private static readonly Dictionary<string, string[]> Templates = new Dictionary<string, string[]>
        {
            { "Bandwidth", new[] { "Bandwidth", "u.Name AS User, COUNT(*) AS Hits, SUM(w.BytesDown) AS Download, SUM(w.BytesUp) AS Upload, SUM({0}) AS Total", null, "w.UserId", "Total DESC", "BandwidthTopSites" } },
            { "BandwidthTopSites", new[] { "TopSites", "s.Name AS Site, COUNT(*) AS Hits, SUM({0}) AS Total", null, "w.SiteId", "Total DESC", null } },
            { "Activity", new[] { "Activity", "w.Time AS Time, u.Name AS User, w.Url AS Url, c.Name AS Category, " + Action + ", p.Name AS Policy", null, null, "w.Time DESC", null } },
            { "Searches", new[] { "Searches", "w.Time AS Time, u.Name AS User, se.Name AS Engine, st.Name AS Term", "w.SearchTermId IS NOT NULL", null, "w.Time DESC", null } },
            { "Security", new[] { "Security", "w.Time AS Time, u.Name AS User, w.Url AS Url, CASE w.Threat WHEN 1 THEN 'Infected file' WHEN 2 THEN 'Malicious site' WHEN 3 THEN 'Phishing site' END AS Threat, v.Name AS Virus, " + Action, "w.Threat <> 0", null, "w.Time DESC", null } },
            { "SurfTime", new[] { "SurfTime", "u.Name AS User, c.Name AS Category, SUM(w.SurfSeconds) AS SurfSeconds", null, "w.UserId, w.CategoryId", "SurfSeconds DESC", null } },
            { "WebServicesAccessWebsites", new[] { "Websites", "s.Name AS Site, c.Name AS Category, COUNT(*) AS Hits, COUNT(DISTINCT w.UserId) AS Users", "w.ApplicationId IS NULL", "w.SiteId", "Hits DESC", null } },
            { "WebServicesAccessApplications", new[] { "Applications", "a.Name AS Application, ac.Name AS Category, COUNT(*) AS Hits, COUNT(DISTINCT w.UserId) AS Users", "w.ApplicationId IS NOT NULL", "w.ApplicationId", "Hits DESC", null } }
        };

        // WebRequests.Action codes of ActionType (All: none) and ReportPolicyAction;
        // LoggedPolicies.Type codes of PolicyType and ReportPolicyType.
        private static readonly int[] ActionCodes = { 0, 2, 4, 8, 16 };
        /// <summary>
        /// Indexed by the numeric value of a policy action in Codes, so index 1 gives 4; the order
        /// must follow that enum.
        /// </summary>
        private static readonly int[] PolicyActionCodes = { 2, 4, 8 };
        /// <summary>
        /// Index 0 gives 3, index 1 gives 1 and index 2 gives 2. The same table serves the
        /// dashboard's PolicyType and the report filter's policy types.
        /// </summary>
        private static readonly int[] PolicyTypeCodes = { 3, 1, 2 };

        /// <summary>
        /// The layout, tables and parameters of a report, its rows limited to the viewer's users.
        /// </summary>
        public ReportData GetReportData(string reportId, ReporterBasicFilter filter)
        {
            // An unknown id gives null here and ends in the ArgumentException below.
            var report = new ReportSettingsService().GetReportData(reportId);
            if (report == null)
            {
                throw new ArgumentException(string.Format("There is no report '{0}'.", reportId));
            }
            // A dashboard request brings its own range and uses it as given; otherwise the range
            // is computed from the report's date range type.
            var range = filter.DashboardFilter ? filter.DateRange : Period(report.Filter);
            // This expression replaces {0} in the Bandwidth and BandwidthTopSites columns. Only a
            // Bandwidth report narrows it: DownloadAllowed gives BytesDown, any other value except
            // All gives BytesUp. Other report types apply ReportOn in Where instead.
            string bytes = report.Type != ReportType.Bandwidth || report.Filter.ReportOn == ReportOnData.All ? "w.BytesDown + w.BytesUp"
                         : report.Filter.ReportOn == ReportOnData.DownloadAllowed ? "w.BytesDown" : "w.BytesUp";
            var tables = new List<ReportDataTable>();
            // Bandwidth yields two tables (Bandwidth, then BandwidthTopSites); every other
            // template yields one. A TemplateID missing from Templates makes the indexer throw
            // KeyNotFoundException.
            for (string name = report.TemplateID; name != null; name = Templates[name][5])
            {
                var template = Templates[name];
                // Each query gets a fresh list, because its placeholders are numbered from @p0.
                var values = new List<object>();
                // Where runs before the LIMIT value is added, so the limit takes the last
                // placeholder. With only the two date bounds, LIMIT becomes @p2.
                string where = Where(report, filter, range, template[2], values);
                string sql = "SELECT " + string.Format(template[1], bytes) + From + " WHERE " + where +
                             (template[3] == null ? string.Empty : " GROUP BY " + template[3]) + " ORDER BY " + template[4] +
                             (report.RecordSetLimit > 0 ? " LIMIT " + Add(values, report.RecordSetLimit) : string.Empty);
                // The main table carries no layout path or subreport name; each subreport table
                // names its own template and .rdlc file.
                tables.Add(new ReportDataTable
                {
                    DataTableName = template[0],
                    DataTable = Load(template[0], sql, values),
                    RdlcPath = name == report.TemplateID ? null : Layout(name),
                    SubreportName = name == report.TemplateID ? null : name
                });
            }
            // The dates are shown to the minute, so a computed end of 23:59:59.999 appears as
            // 23:59.
            return new ReportData
            {
                Path = Layout(report.TemplateID),
                Data = tables,
                Parameters = new[]
                {
                    new ReportDataParameter { Name = "StartDate", Value = range.StartDate.ToString("yyyy-MM-dd HH:mm") },
                    new ReportDataParameter { Name = "EndDate", Value = range.EndDate.ToString("yyyy-MM-dd HH:mm") }
                }
            };
        }

        private static string Layout(string template)
        {
            // Layouts are resolved under the application's base directory, not the current working
            // directory.
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ReportLayouts", template + ".rdlc");
        }

        /// <summary>
        /// The period of a report's date range type, up to the end of its last day.
        /// </summary>
        private static ReporterDateRange Period(ReportFilter filter)
        {
            // end starts at tomorrow's midnight, so Today, ThisWeek and ThisMonth run through the
            // end of today.
            var today = DateTime.Today;
            DateTime start, end = today.AddDays(1);
            switch (filter.DateRangeType)
            {
                case ReportDateRangeType.Today:
                    start = today;
                    break;
                case ReportDateRangeType.Yesterday:
                    start = today.AddDays(-1);
                    end = today;
                    break;
                case ReportDateRangeType.ThisWeek:
                    // DayOfWeek is 0 for Sunday, so weeks start on Sunday; a Wednesday steps back
                    // 3 days.
                    start = today.AddDays(-(int)today.DayOfWeek);
                    break;
                case ReportDateRangeType.LastWeek:
                    // LastWeek ends at this week's Sunday and starts on the Sunday before it.
                    end = today.AddDays(-(int)today.DayOfWeek);
                    start = end.AddDays(-7);
                    break;
                case ReportDateRangeType.ThisMonth:
                    // On the 15th this steps back 14 days, to the 1st.
                    start = today.AddDays(1 - today.Day);
                    break;
                case ReportDateRangeType.LastMonth:
                    // LastMonth runs from the first day of the previous month to the first day of
                    // this month.
                    end = today.AddDays(1 - today.Day);
                    start = end.AddMonths(-1);
                    break;
                default:
                    // A custom range keeps whole days; the end day is included by moving to the
                    // next midnight.
                    start = filter.DateRangeStart.Date;
                    end = filter.DateRangeEnd.Date.AddDays(1);
                    break;
            }
            // Taking off one millisecond makes the end inclusive for the <= comparison in Where
            // without reaching the next day.
            return new ReporterDateRange { StartDate = start, EndDate = end.AddMilliseconds(-1) };
        }

        /// <summary>
        /// The rows of the period and of the viewer's users that the template takes; an activity
        /// report on allowed or filtered requests takes only those; then the dashboard's
        /// selections, or else the report's own filter.
        /// </summary>
        private static string Where(Report report, ReporterBasicFilter filter, ReporterDateRange range, string rows, List<object> values)
        {
            // The two date bounds always take @p0 and @p1, so the condition list is never empty.
            var conditions = new List<string> { "w.Time >= " + Add(values, range.StartDate), "w.Time <= " + Add(values, range.EndDate) };
            if (rows != null)
            {
                conditions.Add(rows);
            }
            // The viewer's user ids apply in both dashboard and report mode.
            if (!filter.IncludeUsers.IsNullOrEmpty())
            {
                conditions.Add("w.UserId IN (" + List(values, filter.IncludeUsers.Cast<object>()) + ")");
            }
            if (report.Type != ReportType.Bandwidth && report.Filter.ReportOn != ReportOnData.All)
            {
                // DownloadAllowed keeps only Action 1; any other non-All value keeps everything
                // except 1.
                conditions.Add(report.Filter.ReportOn == ReportOnData.DownloadAllowed ? "w.Action = 1" : "w.Action <> 1");
            }
            if (filter.DashboardFilter)
            {
                // A selection of 0 means none and is dropped by the > 0 test below. PolicyAction
                // All maps to code 0, and a null PolicyType also gives 0, so neither adds a
                // condition.
                var selections = new Dictionary<string, long>
                {
                    { "w.CategoryId", filter.CategoryID }, { "w.DomainId", filter.DomainID }, { "w.SiteId", filter.SiteID },
                    { "w.UserId", filter.UserID }, { "w.PolicyId", filter.PolicyID }, { "w.VirusId", filter.VirusID },
                    { "w.SearchEngineId", filter.EngineID }, { "w.SearchTermId", filter.SearchTermID },
                    { "w.Action", ActionCodes[(int)filter.PolicyAction] },
                    { "p.Type", filter.PolicyType == null ? 0 : PolicyTypeCodes[(int)filter.PolicyType.Value] }
                };
                conditions.AddRange(selections.Where(s => s.Value > 0).Select(s => s.Key + " = " + Add(values, s.Value)));
            }
            else
            {
                // Each Names call adds at most an IN condition and a NOT IN condition.
                var f = report.Filter;
                // Both the included and the excluded user lists are expanded with the members of
                // the named groups.
                Names(conditions, values, "u.Name", Users(f.IncludeUsers, f.IncludeGroups, true), Users(f.ExcludeUsers, f.ExcludeGroups, false));
                Names(conditions, values, "c.Name", f.IncludeCategories, f.ExcludeCategories);
                Names(conditions, values, "d.Name", f.IncludeWebsites, f.ExcludeWebsites);
                Names(conditions, values, "p.Name", f.IncludePolicies, f.ExcludePolicies);
                // Enum values are turned into the stored codes before they are compared.
                Names(conditions, values, "w.Action", Codes(f.IncludePolicyActions, PolicyActionCodes), Codes(f.ExcludePolicyActions, PolicyActionCodes));
                Names(conditions, values, "p.Type", Codes(f.IncludePolicyTypes, PolicyTypeCodes), Codes(f.ExcludePolicyTypes, PolicyTypeCodes));
                Names(conditions, values, "se.Name", f.IncludeEngines, f.ExcludeEngines);
                Names(conditions, values, "st.Name", f.IncludeSearchTerms, f.ExcludeSearchTerms);
                Names(conditions, values, "w.ContentType", f.IncludeContentTypes, f.ExcludeContentTypes);
            }
            return string.Join(" AND ", conditions);
        }

        /// <summary>
        /// Rows whose column is one of the included values (when any are given) and none of the
        /// excluded ones.
        /// </summary>
        private static void Names<T>(List<string> conditions, List<object> values, string column, IEnumerable<T> include, IEnumerable<T> exclude)
        {
            if (!include.IsNullOrEmpty())
            {
                conditions.Add(column + " IN (" + List(values, include.Cast<object>()) + ")");
            }
            if (!exclude.IsNullOrEmpty())
            {
                // COALESCE lets rows whose column is NULL (an unmatched join) pass; a bare NULL
                // NOT IN (...) is not true, so those rows would be dropped.
                conditions.Add("COALESCE(" + column + ", '') NOT IN (" + List(values, exclude.Cast<object>()) + ")");
            }
        }

        private static IEnumerable<int> Codes<T>(IEnumerable<T> items, int[] codes)
        {
            // A null list stays null, so Names skips it. Each item's integer value indexes the
            // code table, and a value past its end throws.
            return items == null ? null : items.Select(item => codes[Convert.ToInt32(item)]).ToList();
        }

        /// <summary>
        /// The users named and the logged users that belong to the groups named; null when none
        /// are named. Included groups without members leave no user, and then no row may pass.
        /// </summary>
        private static IEnumerable<string> Users(IEnumerable<string> users, IEnumerable<string> groups, bool include)
        {
            // Returning null makes Names add no condition for users.
            if (users.IsNullOrEmpty() && groups.IsNullOrEmpty())
            {
                return null;
            }
            // Every user name in Users is checked against the directory's groups, with group names
            // compared case-insensitively. The query is lazy and runs at the ToList below.
            var members = groups.IsNullOrEmpty() ? Enumerable.Empty<string>()
                : Database.Query("SELECT Name FROM Users", r => r.GetString(0))
                          .Where(user => DirectoryServer.GroupsOf(user).Any(g => groups.Contains(g.Name, StringComparer.OrdinalIgnoreCase)));
            var names = (users ?? Enumerable.Empty<string>()).Concat(members);
            // When included groups have no members, the list becomes a single empty string instead
            // of empty. Names then still adds an IN condition rather than skipping it and letting
            // every user through.
            return (include ? names.DefaultIfEmpty(string.Empty) : names).ToList();
        }

        private static string List(List<object> values, IEnumerable<object> items)
        {
            // Each item gets its own placeholder: three items added after two values give "@p2,
            // @p3, @p4".
            return string.Join(", ", items.Select(item => Add(values, item)));
        }

        private static string Add(List<object> values, object value)
        {
            values.Add(value);
            // The placeholder number is the value's index in the list; Load relies on this to bind
            // by position.
            return "@p" + (values.Count - 1);
        }

        private static DataTable Load(string name, string sql, List<object> values)
        {
            // The table takes the template's data set name, the name the layout refers to.
            var table = new DataTable(name);
            using (var connection = Database.Open())
            using (var command = connection.CreateCommand())
            {
                command.CommandText = sql;
                for (int i = 0; i < values.Count; i++)
                {
                    // Binds @p0 to @pN-1 in list order, matching the placeholders Add produced.
                    command.Parameters.AddWithValue("@p" + i, values[i]);
                }
                using (var reader = command.ExecuteReader())
                {
                    // Columns take any value: SQLite gives each value its own type.
                    for (int i = 0; i < reader.FieldCount; i++)
                    {
                        table.Columns.Add(reader.GetName(i), typeof(object));
                    }
                    // One buffer serves all rows; GetValues fills it in column order for each row
                    // read.
                    var row = new object[reader.FieldCount];
                    while (reader.Read())
                    {
                        reader.GetValues(row);
                        table.Rows.Add(row);
                    }
                }
            }
            return table;
        }
    }
}
