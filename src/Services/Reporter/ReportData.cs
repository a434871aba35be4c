using System;
using System.Collections.Generic;
using System.Data;

namespace LANDETRO.WebMonitor.UI.Services.Reporter
{
    /// <summary>
    /// A report ready to show: its layout file, its named tables and its parameters.
    /// </summary>
    public class ReportData
    {
        /// <summary>The main layout (.rdlc) file.</summary>
        public string Path { get; set; }
        public IEnumerable<ReportDataTable> Data { get; set; }
        public IEnumerable<ReportDataParameter> Parameters { get; set; }
    }

    /// <summary>
    /// One table of a report, named as the layout's data set; a subreport's table also names the
    /// subreport and its layout file.
    /// </summary>
    public class ReportDataTable
    {
        public string DataTableName { get; set; }
        public DataTable DataTable { get; set; }
        public string RdlcPath { get; set; }
        public string SubreportName { get; set; }
    }

    public class ReportDataParameter
    {
        public string Name { get; set; }
        public string Value { get; set; }
    }

    /// <summary>
    /// What the report viewer asks of a report: with DashboardFilter the dashboard's period and
    /// selections (an id of 0, All or null: no selection); otherwise the report's own period and
    /// filter. IncludeUsers: the users the viewer may see (empty: all).
    /// </summary>
    public class ReporterBasicFilter
    {
        public bool DashboardFilter { get; set; }
        public ReporterDateRange DateRange { get; set; }
        public long CategoryID { get; set; }
        public long DomainID { get; set; }
        public long SiteID { get; set; }
        public int UserID { get; set; }
        public long PolicyID { get; set; }
        public ActionType PolicyAction { get; set; }
        public PolicyType? PolicyType { get; set; }
        public int VirusID { get; set; }
        public int EngineID { get; set; }
        public int SearchTermID { get; set; }
        public List<long> IncludeUsers { get; set; }
    }

    public class ReporterDateRange
    {
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
    }

    /// <summary>
    /// The action of the logged requests a report is limited to (WebRequests.Action codes 2, 4, 8,
    /// 16); All: any.
    /// </summary>
    public enum ActionType
    {
        All,
        Blocked,
        Limited,
        Warned,
        WarnedAllowed
    }

    /// <summary>
    /// The type of the policy that acted (LoggedPolicies.Type 3, 1, 2).
    /// </summary>
    public enum PolicyType
    {
        Download,
        Filter,
        Security
    }

    public static class ReporterExtensions
    {
        public static ReporterDateRange ToReporterDateRange(this Models.DateRange dateRange)
        {
            return new ReporterDateRange { StartDate = dateRange.StartDate, EndDate = dateRange.EndDate };
        }
    }
}
