/*
 * Supplies the report actions shared by the report controllers: showing a report with its run
 * history, and loading and saving its settings through ReportSettingsService. The GET settings
 * action can also build an unsaved new report from the current dashboard page data. It takes an
 * existing report as a template, replaces its filter, schedule and distribution, and clears its
 * ID. Every path that renders the settings view merges user groups into the user lists and sets
 * ViewBag.AnonymizationEnabled, since the view gets both on each request. A valid POST decodes the
 * filter, saves, and redirects to the derived controller's Index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using AutoMapper;
using LANDETRO.WebMonitor.UI.Areas.Dashboard.Models;
using LANDETRO.WebMonitor.UI.Areas.Reports.Models;
using LANDETRO.WebMonitor.UI.Helpers;
using LANDETRO.WebMonitor.UI.Infrastructure;
using LANDETRO.WebMonitor.UI.Models;
using LANDETRO.WebMonitor.UI.Services.DataProvider;
using LANDETRO.WebMonitor.UI.Services.Models;
using ControllerBase = LANDETRO.WebMonitor.UI.Infrastructure.ControllerBase;
using DateRange = LANDETRO.WebMonitor.UI.Models.DateRange;
using DayOfWeek = System.DayOfWeek;
using ReportDateRangeType = LANDETRO.WebMonitor.UI.Areas.Reports.Models.ReportDateRangeType;
using ReportDistribution = LANDETRO.WebMonitor.UI.Areas.Reports.Models.ReportDistribution;
using ReportFilter = LANDETRO.WebMonitor.UI.Areas.Reports.Models.ReportFilter;
using ReportPolicyAction = LANDETRO.WebMonitor.UI.Areas.Reports.Models.ReportPolicyAction;
using ReportPolicyType = LANDETRO.WebMonitor.UI.Areas.Reports.Models.ReportPolicyType;
using ReportSchedule = LANDETRO.WebMonitor.UI.Areas.Reports.Models.ReportSchedule;
using ReportScheduleType = LANDETRO.WebMonitor.UI.Areas.Reports.Models.ReportScheduleType;
using Report = LANDETRO.WebMonitor.UI.Areas.Reports.Models.Report;
using ReportHistory = LANDETRO.WebMonitor.UI.Areas.Reports.Models.ReportHistory;
using ReportInfo = LANDETRO.WebMonitor.UI.Models.ReportInfo;
using PolicyType = LANDETRO.WebMonitor.UI.Areas.Dashboard.Models.PolicyType;

namespace LANDETRO.WebMonitor.UI.Areas.Reports.Controllers
{
    /// <summary>
    /// Base class for report controllers
    /// </summary>
    public class ReportsControllerBase : ControllerBase
    {
        #region Public methods 

        /// <summary>
        /// Gets viewer for report data
        /// </summary>
        /// <param name="reportId">The report id</param>
        public ActionResult ReportViewer(string reportId)
        {
            // Select is deferred, so each history entry is mapped through AutoMapper only when the
            // view enumerates ViewBag.History.
            var reportHistory = ReportSettingsService.GetReportHistory(reportId).Select(h => Mapper.Map<ReportHistory>(h));
            var reportData = ReportSettingsService.GetReportData(reportId);
            var reportName = reportData.Name;

            ViewBag.History = reportHistory;
            
            // The view model carries only the id and the display name, while the history rides
            // along in ViewBag.
            return View(new ReportInfo(){ID = reportId, Name = reportName});
        }

        /// <summary>
        /// Creates report settings view 
        /// </summary>
        /// <param name="reportId">The report id</param>
        /// <param name="createSchedule"></param>
        [HttpGet, EditReportsAuthorize]
        public ActionResult ReportDetails(string reportId, bool? createSchedule)
        {
            var pageData = PageDataHelper.GetPageData(HttpContext);
            // Creation mode needs both an explicit true flag and a blank id. For example,
            // createSchedule=true with reportId "" creates; true with "42" edits report 42; null
            // or false always edits.
            var createNew = createSchedule.HasValue && createSchedule.Value && String.IsNullOrWhiteSpace(reportId);
            // In creation mode the report named by the page data's ReportInfo is loaded as a
            // template. Its ID is later cleared, so the template itself is not overwritten.
            reportId = createNew ? GetReportInfo(pageData).ID : reportId;
            
            var reportData = ReportSettingsService.GetReportData(reportId);
            var report = Mapper.Map<LANDETRO.WebMonitor.UI.Services.Models.Report, Report>(reportData);
            // Merged here so the view shows one include list and one exclude list. In creation
            // mode this filter is discarded anyway when UpdateReportFilter replaces it.
            ConcatenateUsersWithGroups(report);

            // The same flag drives the view and decides whether a dashboard user selection may
            // become a user filter.
            var anonymizationEnabled = GeneralSettingsService.GetSettingsOptions().AnonymizationEnabled;
            ViewBag.AnonymizationEnabled = anonymizationEnabled;

            if (createNew)
            {
                // Runs after mapping, so the page-data filter, schedule and distribution overwrite
                // the template's values rather than being overwritten by them.
                UpdateReportSettingsFromPageData(report, pageData, anonymizationEnabled);
            }

            return View(report);
        }

        /// <summary>
        /// Updates report settings
        /// </summary>
        /// <param name="report">The report settings</param>
        [HttpPost, EditReportsAuthorize, ValidateAntiForgeryToken]
        public ActionResult ReportDetails(Report report)
        {
            //Perform validation of report model
            ValidateReport(report,ModelState);
            //Remove ID ey from scheme to avoid validation errors
            ModelState.Remove("ID");
            // IsValid is read after the removal, so any error stored under the ID key is ignored,
            // including one ValidateReport added; errors on other keys still block the save.
            if (ModelState.IsValid)
            {
                //Decode settings in report filter
                DecodeReportFilter(report);
                // Only the service call is guarded; an exception from DecodeReportFilter is not
                // caught here.
                try
                {
                    //Update report
                    ReportSettingsService.UpdateReportData(Mapper.Map<LANDETRO.WebMonitor.UI.Services.Models.Report>(report));
                }
                catch (Exception ex)
                {
                    // On failure the same model is shown again, already passed through
                    // DecodeReportFilter. ViewBag does not survive between requests, so the merge
                    // and the anonymization flag are redone before rendering.
                    HandleSettingsException(ex);

                    ConcatenateUsersWithGroups(report);

                    ViewBag.AnonymizationEnabled = GeneralSettingsService.GetSettingsOptions().AnonymizationEnabled;
                    return View(report);
                }

                // Post-redirect-get to the Index action of whichever derived controller handled
                // the request, for example ActivityController.Index.
                return RedirectToAction("Index");
            }
            else
            {
                // Invalid input takes the same re-render steps as a failed save, without calling
                // the service.
                ConcatenateUsersWithGroups(report);

                ViewBag.AnonymizationEnabled = GeneralSettingsService.GetSettingsOptions().AnonymizationEnabled;

                return View(report);
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Turns a loaded template into a new report. UpdateReportFilter must run before
        /// UpdateReportScheduleRange, because the schedule step writes date-range fields into
        /// report.Filter. Reversing them would lose those fields when the filter object is
        /// replaced.
        /// </summary>
        private void UpdateReportSettingsFromPageData(Report report, PageData pageData, bool anonymizationEnabled)
        {
            var dateRange = DateTimeHelper.GetDateRange(HttpContext);

            // An empty ID marks the model as not yet saved; ModelState.Remove("ID") in the POST
            // keeps it from failing validation.
            report.ID = string.Empty;
            // Appends today's date as eight digits, year then month then day, in parentheses after
            // the template name.
            report.Name = string.Format("{0} ({1})", report.Name, DateTime.Today.ToString("yyyyMMdd"));
            UpdateReportFilter(report, pageData, anonymizationEnabled);
            UpdateReportScheduleRange(report, dateRange);
            UpdateReportDistribution(report);
        }

        private void UpdateReportFilter(Report report, PageData pageData, bool anonymizationEnabled)
        {
            // New reports always start with a fixed record limit of 1000 regardless of the
            // template's limit.
            report.RecordSetLimit = 1000;
            // A fresh filter keeps only ReportOn from the template, so every other include,
            // exclude and date criterion of the template is dropped.
            report.Filter = new ReportFilter { ReportOn = report.Filter.ReportOn };

            // Each dashboard selection with an id above zero becomes a one-element include list
            // holding its display name. An id of zero or below leaves that list unassigned.
            if (pageData.PolicyID > 0)
            {
                var policyName = ActivityDataProvider.GetPolicyName(pageData.PolicyID);
                report.Filter.IncludePolicies = new[] { policyName };
            }

            if (pageData.CategoryID > 0)
            {
                var categoryName = ActivityDataProvider.GetCategoryName(pageData.CategoryID);
                report.Filter.IncludeCategories = new[] { categoryName };
            }

            if (pageData.DomainID > 0)
            {
var domainName = ActivityDataProvider.GetDomainName(pageData.DomainID);
                report.Filter.IncludeWebsites = new[] { domainName };
            }

            // With anonymization on, a selected user is never turned into a named user filter.
            if (pageData.UserID > 0 && !anonymizationEnabled)
            {
                var userName = ActivityDataProvider.GetUserName(pageData.UserID);
                report.Filter.IncludeUsers = new[] { userName };
            }

            if (pageData.SearchTermID > 0)
            {
                var searchTermName = SearchTermsDataProvider.GetSearchTermName(pageData.SearchTermID);
                report.Filter.IncludeSearchTerms = new[] { searchTermName };
            }

            if (pageData.SearchEngineID > 0)
            {
                var searchEngineName = SearchTermsDataProvider.GetSearchEngineName(pageData.SearchEngineID);
                report.Filter.IncludeEngines = new[]{ searchEngineName };
            }

            // None and WarnedAndContinue add no action criterion; any other value must be one
            // ConvertPolicyAction handles or it throws.
            if (pageData.PolicyAction != null && pageData.PolicyAction != Dashboard.Models.PolicyAction.None &&
                pageData.PolicyAction != Dashboard.Models.PolicyAction.WarnedAndContinue)
            {
                // Reached only for Blocked, Limited, Warned or any other value ConvertPolicyAction
                // does not list, which makes it throw.
                var policyAction = ConvertPolicyAction(pageData.PolicyAction.Value);
                report.Filter.IncludePolicyActions = new []{policyAction};
            }

            // None adds no type criterion; other values must be handled by ConvertPolicyType.
            if (pageData.PolicyType != null && pageData.PolicyType != Dashboard.Models.PolicyType.None)
            {
                var policyType = ConvertPolicyType(pageData.PolicyType.Value);
                report.Filter.IncludePolicyTypes = new[] { policyType };
            }
        }

        /// <summary>
        /// Fills a full schedule with defaults first: daily and weekly times at 09:00 today, a
        /// run-once at midnight tomorrow, end dates today, and intervals of 1. The switch then
        /// enables the one schedule type that matches the dashboard range and overrides its fields.
        /// </summary>
        private void UpdateReportScheduleRange(Report report, DateRange dateRange)
        {
            var today = DateTime.Today;

            report.Schedule = new ReportSchedule
            {
                RunDailyEnds = false,
                RunDailyEndsDate = today,
                RunDailyHour = today.AddHours(9),
                RunDailyInterval = 1,
                RunMonthlyEndsDate = today,
                RunMonthlyInterval = 1,
                RunOnceDateTime = today.AddDays(1),
                RunWeeklyEndsDate = today,
                RunWeeklyInterval = 1,
                RunWeeklyRepeatEnds = false,
                RunWeeklyRepeatTime = today.AddHours(9)
            };

            // The dashboard range decides both the report's date range and how often it recurs.
            // The default case throws ArgumentOutOfRangeException for any range type not listed,
            // which fails the GET request.
            switch (dateRange.DateRangeType)
            {
                case DateRangeType.Today:
                    report.Filter.DateRangeType = ReportDateRangeType.Today;

                    report.Schedule.ScheduleType = ReportScheduleType.Daily;
                    report.Schedule.ScheduleEnabled = true;
                    // DateTime.Now replaces the 09:00 default, so the daily run happens at the
                    // time of day the report was created.
                    report.Schedule.RunDailyHour = DateTime.Now;
                    report.Schedule.RunDailyInterval = 1;
                    report.Schedule.RunDailyEnds = false;
                    report.Schedule.RunDailyEndsDate = today;
                    break;
                case DateRangeType.Yesterday:
                    report.Filter.DateRangeType = ReportDateRangeType.Yesterday;

                    report.Schedule.ScheduleType = ReportScheduleType.Daily;
                    report.Schedule.ScheduleEnabled = true;
                    report.Schedule.RunDailyHour = DateTime.Now;
                    report.Schedule.RunDailyInterval = 1;
                    report.Schedule.RunDailyEnds = false;
                    report.Schedule.RunDailyEndsDate = today;
                    break;
                case DateRangeType.ThisWeek:
                    report.Filter.DateRangeType = ReportDateRangeType.ThisWeek;

                    // Only the creation weekday is selected. A report created on a Wednesday runs
                    // weekly on Wednesdays only, at the creation time.
                    var currentDay = today.DayOfWeek;
                    report.Schedule.ScheduleType = ReportScheduleType.Weekly;
                    report.Schedule.ScheduleEnabled = true;
                    report.Schedule.RunWeeklyRepeatTime = DateTime.Now;
                    report.Schedule.RunWeeklyInterval = 1;
                    report.Schedule.RunWeeklyRepeatMonday = currentDay == DayOfWeek.Monday;
                    report.Schedule.RunWeeklyRepeatTuesday = currentDay == DayOfWeek.Tuesday;
                    report.Schedule.RunWeeklyRepeatWednesday = currentDay == DayOfWeek.Wednesday;
                    report.Schedule.RunWeeklyRepeatThursday = currentDay == DayOfWeek.Thursday;
                    report.Schedule.RunWeeklyRepeatFriday = currentDay == DayOfWeek.Friday;
                    report.Schedule.RunWeeklyRepeatSaturday = currentDay == DayOfWeek.Saturday;
                    report.Schedule.RunWeeklyRepeatSunday = currentDay == DayOfWeek.Sunday;
                    report.Schedule.RunWeeklyRepeatEnds = false;
                    report.Schedule.RunWeeklyEndsDate = today;
                    break;
                case DateRangeType.ThisMonth:
                    report.Filter.DateRangeType = ReportDateRangeType.LastMonth;

                    report.Schedule.ScheduleType = ReportScheduleType.Monthly;
                    report.Schedule.ScheduleEnabled = true;
                    // RunMonthlyRepeatTime has no default in the initializer, so it is set only
                    // here. All twelve months are enabled, giving a run every month.
                    report.Schedule.RunMonthlyRepeatTime = DateTime.Now;
                    report.Schedule.RunMonthlyInterval = 1;
                    report.Schedule.RunMonthlyRepeatJanuary = true;
                    report.Schedule.RunMonthlyRepeatFebruary = true;
                    report.Schedule.RunMonthlyRepeatMarch = true;
                    report.Schedule.RunMonthlyRepeatApril = true;
                    report.Schedule.RunMonthlyRepeatMay = true;
                    report.Schedule.RunMonthlyRepeatJune = true;
                    report.Schedule.RunMonthlyRepeatJuly = true;
                    report.Schedule.RunMonthlyRepeatAugust = true;
                    report.Schedule.RunMonthlyRepeatSeptember = true;
                    report.Schedule.RunMonthlyRepeatOctober = true;
                    report.Schedule.RunMonthlyRepeatNovember = true;
                    report.Schedule.RunMonthlyRepeatDecember = true;
                    report.Schedule.RunMonthlyRepeatEnds = false;
                    report.Schedule.RunMonthlyEndsDate = today;
                    break;
                case DateRangeType.Custom:
                    report.Filter.DateRangeType = ReportDateRangeType.Custom;
                    // Only the custom range copies explicit start and end dates; the other cases
                    // rely on the relative range type.
                    report.Filter.DateRangeStart = dateRange.StartDate;
                    report.Filter.DateRangeEnd = dateRange.EndDate;

                    report.Schedule.ScheduleType = ReportScheduleType.Once;
                    report.Schedule.ScheduleEnabled = true;
                    // Unlike the midnight default, the one-off run is exactly a day after
                    // creation; a report created at 14:30 runs at 14:30 the next day.
                    report.Schedule.RunOnceDateTime = DateTime.Now.AddDays(1);
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        private void UpdateReportDistribution(Report report)
        {
            // The initializer reads report.Distribution before the new object is assigned, so the
            // template's three folder destinations are kept. Every other distribution setting
            // takes the ReportDistribution defaults, with PDF output switched on.
            report.Distribution = new ReportDistribution
            {
                DistributePDF = true,
                FolderDestinationPDF = report.Distribution.FolderDestinationPDF,
                FolderDestinationXLS = report.Distribution.FolderDestinationXLS,
                FolderDestinationDOC = report.Distribution.FolderDestinationDOC
            };
        }

        /// <summary>
        /// Maps only Blocked, Limited and Warned; any other value throws. UpdateReportFilter
        /// screens out None and WarnedAndContinue before calling this.
        /// </summary>
        private ReportPolicyAction ConvertPolicyAction(PolicyAction policyAction)
        {
            switch (policyAction)
            {
                case PolicyAction.Blocked:
                    return ReportPolicyAction.Blocked;
                case PolicyAction.Limited:
                    return ReportPolicyAction.Limited;
                case PolicyAction.Warned:
                    return ReportPolicyAction.Warned;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Maps only Filter, Security and Download; any other value, including None if it reached
        /// here, throws.
        /// </summary>
        private ReportPolicyType ConvertPolicyType(PolicyType policyType)
        {
            switch (policyType)
            {
                case PolicyType.Filter:
                    return ReportPolicyType.Filter;
                case PolicyType.Security:
                    return ReportPolicyType.Security;
                case PolicyType.Download:
                    return ReportPolicyType.Download;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Concatenates users in includes and excludes with groups
        /// </summary>
        /// <param name="report">The report</param>
        private void ConcatenateUsersWithGroups(Report report)
        {
            // Null lists count as empty, and groups are appended after users. For example, users
            // [a] with groups [g] becomes users [a, g]. Concat is deferred, so the result reads
            // the original lists when enumerated.
            report.Filter.IncludeUsers = (report.Filter.IncludeUsers ?? Enumerable.Empty<string>()).
                Concat(report.Filter.IncludeGroups ?? Enumerable.Empty<string>());
            // Groups become an empty sequence rather than null, so later code can enumerate them
            // without a null check.
            report.Filter.IncludeGroups = Enumerable.Empty<string>();

            report.Filter.ExcludeUsers = (report.Filter.ExcludeUsers ?? Enumerable.Empty<string>()).
                Concat(report.Filter.ExcludeGroups ?? Enumerable.Empty<string>());
            report.Filter.ExcludeGroups = Enumerable.Empty<string>();
        }

        #endregion
    }
}
