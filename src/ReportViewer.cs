/*
 * Renders a local RDLC report in a Web Forms page, chosen by a reportId in the request. On the
 * first request Page_Load builds a ReporterBasicFilter from the user's page selections and date
 * range, fetches the report's tables and definition paths from ReporterService, loads the main and
 * any subreport definitions, and binds each table as a data source. The tables are also stored in
 * session under a key built from the report id, where SubreportProcessingEventHander finds them
 * when subreports are filled on later requests. The private Get* helpers decide which page
 * selections apply to the given dashboard report type.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using LANDETRO.WebMonitor.UI.Areas.Dashboard.Models;
using LANDETRO.WebMonitor.UI.Common.Extensions;
using LANDETRO.WebMonitor.UI.Helpers;
using LANDETRO.WebMonitor.UI.Models;
using LANDETRO.WebMonitor.UI.Services;
using LANDETRO.WebMonitor.UI.Services.Models;
using LANDETRO.WebMonitor.UI.Services.Reporter;
using Microsoft.Reporting.WebForms;

namespace LANDETRO.WebMonitor.UI
{
    public class ReportViewer : System.Web.UI.Page
    {
        /// <summary>
        /// Created only on the first load; on postbacks it stays null.
        /// </summary>
        private ReporterService reporterService;
        /// <summary>
        /// Tables of the current report, read by the subreport handler; set from the service on
        /// first load, from session afterwards, and null if the session holds nothing for the id.
        /// </summary>
        private IEnumerable<ReportDataTable> globalReportDataTables;
        /// <summary>
        /// Where those tables are kept for the viewer's postbacks and callbacks, with the report's id.
        /// </summary>
        private const string TablesSessionKey = "ReportViewerTables";

        /// <summary>
        /// Bound by ASP.NET to the controls with matching IDs in the page markup, so the names must
        /// match those IDs.
        /// </summary>
        protected HtmlForm mainForm;
        protected ScriptManager ScriptManager1;
        protected Microsoft.Reporting.WebForms.ReportViewer ReportViewerControl;
        protected Label errorLabel;
       
        #region Event Handlers

        protected void Page_Load(object sender, EventArgs e)
        {
            // Loads only on the first request. Postbacks and callbacks from the viewer control
            // reuse the state the control already holds, but not the page's subreport handler and
            // tables: those are set again from the session.
            if (!IsPostBack && !IsCallback)
            {
                try
                {
                    // reportName falls back to "Report" and becomes the local report's display
                    // name.
                    string reportId = Request.Params["reportId"];
                    string reportName = Request.Params["reportName"] ?? "Report";
                    // A missing flag means false; any text other than true or false makes
                    // bool.Parse throw, which the catch below turns into the error label.
                    bool isDashboardReport = bool.Parse(Request.Params["dashboardReport"] ?? bool.FalseString);
                    // For dashboard reports reportType must name a member, parsed
                    // case-sensitively, or Enum.Parse throws; otherwise
                    // default(DashboardReportType), the member with value 0, goes to the Get*
                    // helpers.
                    DashboardReportType dashboardReportType = isDashboardReport ? (DashboardReportType)Enum.Parse(typeof(DashboardReportType), Request.Params["reportType"])
                                                                                : default(DashboardReportType);

                    // An empty or missing reportId skips loading, leaving the viewer without a
                    // report and writing no session entry.
                    if (!string.IsNullOrEmpty(reportId))
                    {
                        this.reporterService = new ReporterService();

                        // Get data for viewing
                        var authorizationService = new AuthorizationService();
                        var httpcontext = new HttpContextWrapper(HttpContext.Current);
                        // Users whose data may be included; a null result becomes an empty list in
                        // the filter.
                        var includeUsers = AuthorizationHelper.CanViewDataFor(httpcontext, authorizationService);

                        // Current page selections, which the Get* helpers below narrow by report
                        // type.
                        var pageData = PageDataHelper.GetPageData(new HttpContextWrapper(HttpContext.Current));

                        // Each Get* call returns a neutral value (0, null or ActionType.All) when
                        // its selection does not apply to this report type; UserID is passed
                        // through unchanged.
                        ReporterBasicFilter filter = new ReporterBasicFilter()
                                                         {
                                                             DashboardFilter = isDashboardReport,
                                                             DateRange = DateTimeHelper.GetDateRange(httpcontext).ToServicesDateRange().ToReporterDateRange(),
                                                             CategoryID = GetCategoryID(pageData, dashboardReportType),
                                                             DomainID = GetDomainID(pageData, dashboardReportType),
                                                             SiteID = GetSiteID(pageData, dashboardReportType),
                                                             UserID = pageData.UserID,
                                                             PolicyID = GetPolicyID(pageData, dashboardReportType),
                                                             PolicyAction = GetActionType(pageData, dashboardReportType),
                                                             PolicyType = GetPolicyType(pageData, dashboardReportType),
                                                             VirusID = GetVirusID(pageData, dashboardReportType),
                                                             EngineID = GetSearchEngineID(pageData, dashboardReportType),
                                                             SearchTermID = GetSearchTermID(pageData, dashboardReportType),
                                                             IncludeUsers = (includeUsers ?? Enumerable.Empty<long>()).ToList()
                                                         };

                        ReportData reportData = this.reporterService.GetReportData(reportId, filter);

                        // A null Data becomes an empty sequence, so the value stored below is
                        // never null on this path.
                        this.globalReportDataTables = reportData.Data ?? Enumerable.Empty<ReportDataTable>();
                        // Keying by report id keeps tables apart when several reports are open in
                        // one session; postbacks read them back with the reportId of their own
                        // request.
                        HttpContext.Current.Session[TablesSessionKey + reportId] = this.globalReportDataTables;

                        // Set display parameters
                        ReportViewerControl.ShowRefreshButton = false;
                        ReportViewerControl.ShowBackButton = false;
                        ReportViewerControl.ShowZoomControl = false;
                        ReportViewerControl.ShowPrintButton = false;
                        ReportViewerControl.ShowFindControls = false;
                        ReportViewerControl.LocalReport.DisplayName = reportName;

                        // Set visualization
                        using (TextReader reader = File.OpenText(reportData.Path))
                        {
                            // The main definition is read from a file path given by the service
                            // and must be loaded before SetParameters below, which checks names
                            // against it.
                            ReportViewerControl.LocalReport.LoadReportDefinition(reader);
                        }

                        // Removes any sources left on the control so only this report's tables are
                        // bound.
                        ReportViewerControl.LocalReport.DataSources.Clear();

                        // Definition paths already loaded, seeded with the main report, so a path
                        // shared by several tables is loaded as a subreport once; a count above 1
                        // later shows a subreport exists.
                        Dictionary<string, bool> reportsPaths = new Dictionary<string, bool>();
                        reportsPaths.Add(reportData.Path, true);

                        // Set data source
                        foreach (var reportDataTable in reportData.Data)
                        {
                            // Every table is bound to the main report under its own name,
                            // including tables meant for subreports; the handler binds them again
                            // for each subreport.
                            ReportViewerControl.LocalReport.DataSources.Add(new ReportDataSource(reportDataTable.DataTableName, reportDataTable.DataTable));

                            if (!string.IsNullOrEmpty(reportDataTable.RdlcPath) && !reportsPaths.ContainsKey(reportDataTable.RdlcPath))
                            {
                                reportsPaths.Add(reportDataTable.RdlcPath, true);

                                using (TextReader reader = File.OpenText(reportDataTable.RdlcPath))
                                {
                                    // The first table carrying a given RDLC path decides the
                                    // SubreportName it is loaded under; later tables with that
                                    // path do not load it again.
                                    ReportViewerControl.LocalReport.LoadSubreportDefinition(reportDataTable.SubreportName, reader);
                                }
                            }
                        }

                        // The handler is attached only when at least one definition beyond the
                        // main one was loaded.
                        if (reportsPaths.Count > 1)
                            ReportViewerControl.LocalReport.SubreportProcessing += new SubreportProcessingEventHandler(this.SubreportProcessingEventHander);

                        // Set parameters
                        if (!reportData.Parameters.IsNullOrEmpty())
                        {
                            foreach (var reportParameter in reportData.Parameters)
                            {
                                ReportViewerControl.LocalReport.SetParameters(new Microsoft.Reporting.WebForms.ReportParameter(reportParameter.Name, reportParameter.Value));
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any load failure is logged with the full exception and shown as its message
                    // in errorLabel in place of the viewer.
                    Infrastructure.Log.Trace.TraceEvent(TraceEventType.Error, 0, string.Format("An error occured on report viewer: {0}", ex));
                    errorLabel.Text = ex.Message;
                    errorLabel.Visible = true;
                    ReportViewerControl.Visible = false;
                }
            }
            else
            {
                // If the session lost the entry or the request has no reportId, the field is null
                // and the handler adds no data sources. The handler is attached here even for
                // reports without subreports, where it is not raised.
                this.globalReportDataTables = HttpContext.Current.Session[TablesSessionKey + Request.Params["reportId"]] as IEnumerable<ReportDataTable>;
                ReportViewerControl.LocalReport.SubreportProcessing += new SubreportProcessingEventHandler(this.SubreportProcessingEventHander);
            }
        }

        /// <summary>
        /// Raised by the viewer for each subreport it renders. For each data source the subreport
        /// asks for, it takes the stored table of that name; with a SubreportConnectionParam only
        /// matching rows are copied into a new table, otherwise the whole table is bound. Nothing
        /// is added when no tables are stored or the subreport lists no data sources or no
        /// parameters.
        /// </summary>
        private void SubreportProcessingEventHander(object sender, SubreportProcessingEventArgs e)
        {
            try
            {
                if (this.globalReportDataTables != null && !e.DataSourceNames.IsNullOrEmpty() && !e.Parameters.IsNullOrEmpty())
                {
                    foreach (string dataSourceName in e.DataSourceNames)
                    {
                        // First table whose DataTableName matches exactly, by case-sensitive
                        // ordinal comparison; null when none matches.
                        ReportDataTable reportDataTable = this.globalReportDataTables.Any(r => r.DataTableName.Equals(dataSourceName)) ?
                                                          this.globalReportDataTables.First(r => r.DataTableName.Equals(dataSourceName)) : null;

                        // Only the first value of the connection parameter is used. Example: with
                        // value "42", a SegmentationField holding 42 or "42" matches, since the
                        // field is compared as text.
                        string segmentationFilter = e.Parameters.Any(p => p.Name.Equals("SubreportConnectionParam")) ? 
                            e.Parameters.First(p => p.Name.Equals("SubreportConnectionParam")).Values[0] : null;

                        if (segmentationFilter == null)
                        {
                            e.DataSources.Add(new ReportDataSource(dataSourceName, reportDataTable.DataTable));
                        }
                        else
                        {
                            // The filtered copy gets the same column names and types in the same
                            // order, so values can be copied by index.
                            DataTable data = new DataTable();

                            foreach (DataColumn originalGlobalDataTableColumn in reportDataTable.DataTable.Columns)
                            {
                                data.Columns.Add(new DataColumn(originalGlobalDataTableColumn.ColumnName, originalGlobalDataTableColumn.DataType));
                            }

                            foreach (DataRow globalDataRow in reportDataTable.DataTable.Rows)
                            {
                                // Rows whose SegmentationField is DBNull are never kept; the table
                                // must have a column of that name or the lookup throws.
                                if (!globalDataRow.IsNull("SegmentationField") && Convert.ToString(globalDataRow["SegmentationField"]) == segmentationFilter)
                                {
                                    DataRow newRow = data.NewRow();

                                    for (int i = 0; i < reportDataTable.DataTable.Columns.Count; i++)
                                        newRow[i] = globalDataRow[i];

                                    data.Rows.Add(newRow);
                                }
                            }

                            e.DataSources.Add(new ReportDataSource(dataSourceName, data));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures here are logged and replace the whole viewer with the error message,
                // not just the subreport.
                Infrastructure.Log.Trace.TraceEvent(TraceEventType.Error, 0, string.Format("An error occured on report viewer subprocessing: {0}", ex));
                errorLabel.Text = ex.Message;
                errorLabel.Visible = true;
                ReportViewerControl.Visible = false;
            }
        }

        #endregion Event Handlers

        #region Get ReporterService parameters

        /// <summary>
        /// Returns the selected category, or 0 when none is selected (0 or below) or the report is
        /// Activity in Searches mode. Example: Activity with ActivityType Searches and CategoryID 7
        /// gives 0; Security with CategoryID 7 gives 7.
        /// </summary>
        private long GetCategoryID(PageData pageData, DashboardReportType reportType)
        {
            long result = 0;

            // category is selected but not for Searches report
            if (reportType != DashboardReportType.Activity || pageData.ActivityType != ActivityType.Searches)
            {
                if (pageData.CategoryID > 0)
                {
                    result = pageData.CategoryID;
                }
            }

            return result;
        }

        /// <summary>
        /// Same rule as GetCategoryID, applied to DomainID.
        /// </summary>
        private long GetDomainID(PageData pageData, DashboardReportType reportType)
        {
            long result = 0;

            // domain is selected but not for Searches report
            if (reportType != DashboardReportType.Activity || pageData.ActivityType != ActivityType.Searches)
            {
                if (pageData.DomainID > 0)
                {
                    result = pageData.DomainID;
                }
            }

            return result;
        }

        /// <summary>
        /// Same rule as GetCategoryID, applied to SiteID.
        /// </summary>
        private long GetSiteID(PageData pageData, DashboardReportType reportType)
        {
            long result = 0;

            // site is selected but not for Searches report
            if (reportType != DashboardReportType.Activity || pageData.ActivityType != ActivityType.Searches)
            {
                if (pageData.SiteID > 0)
                {
                    result = pageData.SiteID;
                }
            }

            return result;
        }

        /// <summary>
        /// The reverse of the category rule: a search engine counts only for the Activity report in
        /// Searches mode, and only when above 0.
        /// </summary>
        private int GetSearchEngineID(PageData pageData, DashboardReportType reportType)
        {
            int result = 0;

            // search engine is selected and activity report is Searches
            if (reportType == DashboardReportType.Activity && pageData.ActivityType == ActivityType.Searches)
            {
                if (pageData.SearchEngineID > 0)
                {
                    result = pageData.SearchEngineID;
                }
            }

            return result;
        }

        /// <summary>
        /// Same rule as GetSearchEngineID, applied to SearchTermID.
        /// </summary>
        private int GetSearchTermID(PageData pageData, DashboardReportType reportType)
        {
            int result = 0;

            // search term is selected and activity report is Searches
            if (reportType == DashboardReportType.Activity && pageData.ActivityType == ActivityType.Searches)
            {
                if (pageData.SearchTermID > 0)
                {
                    result = pageData.SearchTermID;
                }
            }

            return result;
        }

        /// <summary>
        /// &amp;&amp; binds tighter than ||, so the test reads (Activity, not AllowedOnly, not
        /// Searches) or Security: for Security the policy applies whatever ActivityType is.
        /// Example: Security with PolicyID 3 gives 3; Activity in AllowedOnly mode gives 0.
        /// </summary>
        private long GetPolicyID(PageData pageData, DashboardReportType reportType)
        {
            long result = 0;

            // policy is selected and activity report is not AllowedOnly or Searches
            if (reportType == DashboardReportType.Activity && pageData.ActivityType != ActivityType.AllowedOnly && pageData.ActivityType != ActivityType.Searches
                    // or report is security
                    || reportType == DashboardReportType.Security)
            {
                if (pageData.PolicyID > 0)
                {
                    result = pageData.PolicyID;
                }
            }

            return result;
        }

        /// <summary>
        /// A virus selection above 0 applies only to the Security report; for every other type 0 is
        /// returned.
        /// </summary>
        private int GetVirusID(PageData pageData, DashboardReportType reportType)
        {
            int result = 0;

            // report is security
            if (reportType == DashboardReportType.Security)
            {
                if (pageData.VirusID > 0)
                {
                    result = pageData.VirusID;
                }
            }

            return result;
        }

        /// <summary>
        /// Uses GetPolicyID's Activity condition without the Security case, so Security reports get
        /// ActionType.All. None and no selection both give All; WarnedAndContinue maps to
        /// WarnedAllowed; a value outside the enum's members throws.
        /// </summary>
        private ActionType GetActionType(PageData pageData, DashboardReportType reportType)
        {
            ActionType result = ActionType.All;

            // policy is selected and activity report is not AllowedOnly or Searches
            if (reportType == DashboardReportType.Activity && pageData.ActivityType != ActivityType.AllowedOnly && pageData.ActivityType != ActivityType.Searches)
            {
                if (pageData.PolicyAction != null)
                {
                    switch (pageData.PolicyAction.Value)
                    {
                        case PolicyAction.None:
                            result = ActionType.All;
                            break;
                        case PolicyAction.Blocked:
                            result = ActionType.Blocked;
                            break;
                        case PolicyAction.Limited:
                            result = ActionType.Limited;
                            break;
                        case PolicyAction.Warned:
                            result = ActionType.Warned;
                            break;
                        case PolicyAction.WarnedAndContinue:
                            result = ActionType.WarnedAllowed;
                            break;
                        default:
                            throw new ArgumentOutOfRangeException();
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Same condition as GetActionType; null means no policy type filter and is returned for
        /// other reports, no selection or None. Values outside the enum throw.
        /// </summary>
        private Services.Reporter.PolicyType? GetPolicyType(PageData pageData, DashboardReportType reportType)
        {
            Services.Reporter.PolicyType? result = null;

            // policy is selected and activity report is not AllowedOnly or Searches
            if (reportType == DashboardReportType.Activity && pageData.ActivityType != ActivityType.AllowedOnly && pageData.ActivityType != ActivityType.Searches)
            {
                if (pageData.PolicyType != null)
                {
                    switch (pageData.PolicyType.Value)
                    {
                        case Areas.Dashboard.Models.PolicyType.None:
                            result = null;
                            break;
                        case Areas.Dashboard.Models.PolicyType.Download:
                            result = Services.Reporter.PolicyType.Download;
                            break;
                        case Areas.Dashboard.Models.PolicyType.Filter:
                            result = Services.Reporter.PolicyType.Filter;
                            break;
                        case Areas.Dashboard.Models.PolicyType.Security:
                            result = Services.Reporter.PolicyType.Security;
                            break;
                        default:
                            throw new ArgumentOutOfRangeException();
                    }
                }
            }

            return result;
        }

        #endregion Get ReporterService parameters
    }
}
