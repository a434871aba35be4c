/*
 * Tests the Reports area end to end over a seeded database: report lists, history, stars, removal,
 * downloads, saved settings, dashboard schedules, pickers and the report viewer page. The
 * constructor resets the test host, rebuilds the object maps and seeds users 1 to 3, categories 1
 * and 2, and sites and domains 1 and 2, which the Log helper's site argument refers to by number.
 * Controllers come from Reports<T>, which runs each action in the Reports area with a
 * ReportsHttpContext unless a context is passed. Rows and ViewerPage read report data directly,
 * through the reporter service or by driving ReportViewer.aspx with reflection. History and Log
 * write the report runs and logged requests that the assertions count and total.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Mvc;
using LANDETRO.WebMonitor.UI.Areas.Dashboard.Controllers;
using LANDETRO.WebMonitor.UI.Areas.Reports.Controllers;
using LANDETRO.WebMonitor.UI.Models;
using LANDETRO.WebMonitor.UI.Services;
using LANDETRO.WebMonitor.UI.Services.Dal;
using LANDETRO.WebMonitor.UI.Services.Reporter;
using Telerik.Web.Mvc;
using Xunit;
using Report = LANDETRO.WebMonitor.UI.Areas.Reports.Models.Report;
using ReportBase = LANDETRO.WebMonitor.UI.Areas.Reports.Models.ReportBase;
using ReportHistory = LANDETRO.WebMonitor.UI.Areas.Reports.Models.ReportHistory;
using ReportType = LANDETRO.WebMonitor.UI.Areas.Reports.Models.ReportType;
using BandwidthController = LANDETRO.WebMonitor.UI.Areas.Reports.Controllers.BandwidthController;
using ActivityController = LANDETRO.WebMonitor.UI.Areas.Reports.Controllers.ActivityController;

namespace LANDETRO.WebMonitor.UI.Tests
{
    /// <summary>
    /// The Reports area: report lists and history, stars, removal, downloads, the report viewer
    /// over the logged requests, report settings, schedules made from the dashboard, the filter
    /// pickers and the dashboard's report viewer.
    /// </summary>
    public class ReportsTests
    {
        /// <summary>
        /// Read once per test, because xUnit builds a new instance for each test, so every date a
        /// test writes and asserts is relative to the same day.
        /// </summary>
        private readonly DateTime today = DateTime.Today;

        public ReportsTests()
        {
            // The reset has to come before the inserts below, so each test starts from an empty
            // store and sees only its own rows.
            TestHost.Reset();
            try
            {
                TestHost.InitMapper();
            }
            catch (System.Reflection.TargetInvocationException)
            {
                // A test class that made the maps itself ran first: make them once more through
                // TestHost, so that it knows them made.
                AutoMapper.Mapper.Reset();
                TestHost.InitMapper();
            }
            // The ids matter: Log takes a user id from 1 to 3 and a site number that is also
            // written as the domain and category id, so site 1 is News and site 2 is Gambling.
            Database.Execute("INSERT INTO Users (Id, Name) VALUES (1, 'LANDETRO\\administrator'), (2, 'LANDETRO\\auditor'), (3, 'LANDETRO\\guest')");
            Database.Execute("INSERT INTO CategoryGroups VALUES (1, 'General')");
            Database.Execute("INSERT INTO Categories VALUES (1, 'News', 1), (2, 'Gambling', 1)");
            Database.Execute("INSERT INTO Sites (Id, Name) VALUES (1, 'news.example'), (2, 'casino.example')");
            Database.Execute("INSERT INTO Domains (Id, Name) VALUES (1, 'news.example'), (2, 'casino.example')");
            Database.Execute("INSERT INTO LoggedPolicies (Id, Name, Type, Action) VALUES (1, 'No gambling', 1, 2)");
        }

        [Fact]
        public void ReportListShowsTheOfferedReportsWithTheirLastRunAndTheGeneratedFiles()
        {
            // Two runs of the same report on consecutive days, so the list has to pick the later
            // one as its last run.
            History("DashboardBandwidthAllBandwidth", today.AddDays(-1).AddHours(9), "PDF", "/reports/a.pdf");
            History("DashboardBandwidthAllBandwidth", today.AddHours(9), "XLS", "/reports/b.xls");

            var index = (ViewResult)Reports<ReportsController>("Reports", "Index").Index();
            var history = (PartialViewResult)Reports<ReportsController>("Reports", "History").History();

            var entries = ((IEnumerable<ReportBase>)index.Model).ToList();
            // The number of offered reports the list is expected to hold with no report saved by a
            // user.
            Assert.Equal(13, entries.Count);
            var bandwidth = entries.Single(e => e.ID == "DashboardBandwidthAllBandwidth");
            // The later history row at today 09:00 wins, formatted with the short "g" pattern of
            // the current culture.
            Assert.Equal(today.AddHours(9).ToString("g"), bandwidth.LastRun);
            Assert.Equal("This Week", bandwidth.ReportPeriodString);
            // A report with no history row shows the placeholder instead of a date.
            Assert.Equal("N/A", entries.Single(e => e.ID == "SurfTime").LastRun);
            Assert.Equal(true, index.ViewBag.IsAuthorized);
            var files = ((IEnumerable<ReportHistory>)history.Model).ToList();
            // Newest first: the XLS from today comes before yesterday's PDF, and the first entry's
            // type is parsed from the stored string.
            Assert.Equal(new[] { "/reports/b.xls", "/reports/a.pdf" }, files.Select(f => f.Path));
            Assert.Equal(Areas.Reports.Models.ExportType.XLS, files[0].ExportType);
        }

        [Fact]
        public void TabsListTheReportsOfTheirKindAndTheStarredOnes()
        {
            // Starred through the service, not a controller, so the Starred tab is tested alone.
            new ReportSettingsService().SetFavorite("SurfTime", true);

            var bandwidth = Grid(ReportType.Bandwidth);
            var security = Grid(ReportType.Security);
            var starred = Grid(ReportType.Starred);

            // Only the bandwidth reports, by display name and in this order.
            Assert.Equal(new[] { "Bandwidth - All Bandwidth", "Bandwidth - Download Only", "Bandwidth - Upload Only" }, bandwidth.Select(r => r.Name));
            Assert.Equal(new[] { "DashboardSecurityAllSecurity" }, security.Select(r => r.ID));
            Assert.Equal(new[] { "SurfTime" }, starred.Select(r => r.ID));
        }

        [Fact]
        public void StarringAReportPutsItOnTheStarredTabAndUnstarringTakesItOff()
        {
            // The starring action exists on both controllers; their JSON results differ in the
            // case of the member name.
            var star = (JsonResult)Reports<GeneralController>("General", "SetReportFavourite").SetReportFavourite("SurfTime", true);
            var starred = Grid(ReportType.Starred);
            var unstar = (JsonResult)Reports<ReportsController>("Reports", "SetReportFavourite").SetReportFavourite("SurfTime", false);
            var unknown = (JsonResult)Reports<ReportsController>("Reports", "SetReportFavourite").SetReportFavourite("NoSuchReport", true);

            // Data is an anonymous object, so its ToString shows the member name, and the test
            // pins "Success" for GeneralController and "success" for ReportsController.
            Assert.Equal("{ Success = True }", star.Data.ToString());
            Assert.Equal(new[] { "SurfTime" }, starred.Select(r => r.ID));
            Assert.Equal("{ success = True }", unstar.Data.ToString());
            Assert.Empty(Grid(ReportType.Starred));
            // A report id with no stored report gives false rather than an exception.
            Assert.Equal("{ success = False }", unknown.Data.ToString());
        }

        [Fact]
        public void RemovingAReportDropsItAndItsFilesButTheOfferedReportsStay()
        {
            var service = new ReportSettingsService();
            var copy = service.GetReportData("SurfTime");
            // With its ID cleared, the update saves the copy as a new report, and the test relies
            // on the update giving the copy its new ID, which the history insert and removal use.
            copy.ID = null;
            copy.Name = "My surf time";
            service.UpdateReportData(copy);
            History(copy.ID, today, "PDF", "/reports/mine.pdf");

            var removed = (JsonResult)Reports<ReportsController>("Reports", "RemoveReport").RemoveReport(copy.ID);
            // SurfTime is one of the offered reports, and the test expects it not to be removed,
            // so it still loads afterwards.
            var template = (JsonResult)Reports<GeneralController>("General", "RemoveReport").RemoveReport("SurfTime");

            Assert.Equal("{ success = True }", removed.Data.ToString());
            Assert.Null(service.GetReportData(copy.ID));
            // The removal also drops the copy's history rows.
            Assert.Empty(service.GetReportHistory(copy.ID));
            Assert.Equal("{ Success = False }", template.Data.ToString());
            Assert.NotNull(service.GetReportData("SurfTime"));
        }

        [Fact]
        public void DownloadSendsTheGeneratedFileAsAnAttachmentOrAnswers404()
        {
            string path = Path.Combine(Path.GetTempPath(), "webmon-report.pdf");
            // A real file on disk is needed, because the result carries its path and the action
            // checks the file.
            File.WriteAllText(path, "%PDF-1.4");
            // The history row is what lets the action serve this path.
            History("SurfTime", today, "PDF", path);
            // Kept in a variable so the content-disposition header the action adds can be read
            // afterwards.
            var context = new ReportsHttpContext();

            var file = (FilePathResult)Reports<ReportsController>("Reports", "LoadFromDisk", context).LoadFromDisk(path, Areas.Reports.Models.ExportType.PDF);
            // A path no history row names and no file backs gives 404.
            var missing = Assert.Throws<HttpException>(() => Reports<GeneralController>("General", "LoadFromDisk").LoadFromDisk(path + ".gone", Areas.Reports.Models.ExportType.XLS));
            // A file that the server can read but that no report generated.
            string config = Path.Combine(TestHost.WebRoot, "Web.config");
            // Web.config exists and can be read but has no history row, so both controllers are
            // expected to answer 404 rather than send it.
            var foreign = Assert.Throws<HttpException>(() => Reports<ReportsController>("Reports", "LoadFromDisk").LoadFromDisk(config, Areas.Reports.Models.ExportType.PDF));
            var foreignGeneral = Assert.Throws<HttpException>(() => Reports<GeneralController>("General", "LoadFromDisk").LoadFromDisk(config, Areas.Reports.Models.ExportType.PDF));

            Assert.Equal(path, file.FileName);
            Assert.Equal("application/pdf", file.ContentType);
            // Read through a NameValueCollection, whose keys ignore case, so the action's casing
            // of the header name does not matter.
            Assert.Equal("attachment; filename=\"webmon-report.pdf\"", context.Headers["content-disposition"]);
            Assert.Equal(404, missing.GetHttpCode());
            Assert.Equal(404, foreign.GetHttpCode());
            Assert.Equal(404, foreignGeneral.GetHttpCode());
        }

        [Fact]
        public void ViewerShowsTheReportRowsOfItsPeriodWithItsSubreportAndFiles()
        {
            // Two rows today on different sites and users, and one 40 days back that falls outside
            // the report's period.
            Log(today.AddHours(8), 1, 1, down: 5000, up: 100);
            Log(today.AddHours(9), 2, 2, down: 300, up: 20);
            // If this row were counted, the auditor row below would read 2 requests and 334 bytes,
            // not 1 and 320.
            Log(today.AddDays(-40), 2, 2, down: 7, up: 7);
            History("DashboardBandwidthAllBandwidth", today, "PDF", "/reports/bandwidth.pdf");

            // The MVC action gives the report's details and history; the rows come from rendering
            // the viewer page.
            var page = (ViewResult)Reports<BandwidthController>("Bandwidth", "ReportViewer").ReportViewer("DashboardBandwidthAllBandwidth");
            string html = ViewerPage("reportId=DashboardBandwidthAllBandwidth&reportName=Bandwidth");

            var info = (ReportInfo)page.Model;
            Assert.Equal("Bandwidth - All Bandwidth", info.Name);
            Assert.Equal("/reports/bandwidth.pdf", ((IEnumerable<ReportHistory>)page.ViewBag.History).Single().Path);
            // Columns are user, request count, bytes down, bytes up and their sum: 5000 plus 100
            // gives 5100.
            Assert.Contains("<tr><td>LANDETRO\\administrator</td><td>1</td><td>5000</td><td>100</td><td>5100</td></tr>", html);
            Assert.Contains("<tr><td>LANDETRO\\auditor</td><td>1</td><td>300</td><td>20</td><td>320</td></tr>", html);
            // The top sites: a data source of the report, and the data of its subreport.
            Assert.Equal(2, Regex.Matches(html, "<tr><td>news.example</td><td>1</td><td>5100</td></tr>").Count);
        }

        [Fact]
        public void EditedSettingsAreSavedAndShownAgain()
        {
            // Field names follow the model binder's dotted prefixes; the two IncludeUsers values
            // make a list, one a user and one a group.
            var form = Form("DashboardActivitySearches", "Searches", "Weekly searches",
                            "Filter.DateRangeType", "LastMonth", "Filter.IncludeUsers", "LANDETRO\\auditor", "Filter.IncludeUsers", "LANDETRO\\Auditors",
                            "Filter.IncludeSearchTerms", "weather", "Schedule.ScheduleEnabled", "true", "Schedule.ScheduleType", "Weekly",
                            "Schedule.RunWeeklyRepeatFriday", "true", "Distribution.DistributePDF", "true", "Distribution.EmailRecipientsPDF", "boss@landetro.example");

            var saved = Post<ActivityController>("Activity", form);
            var shown = (Report)((ViewResult)Reports<ActivityController>("Activity", "ReportDetails").ReportDetails("DashboardActivitySearches", null)).Model;

            // A valid save redirects to the list.
            Assert.Equal("Index", ((RedirectToRouteResult)saved).RouteValues["action"]);
            Assert.Equal("Weekly searches", shown.Name);
            // The form's default of 50 from the Form helper survives the save.
            Assert.Equal(50, shown.RecordSetLimit);
            Assert.Equal(Areas.Reports.Models.ReportDateRangeType.LastMonth, shown.Filter.DateRangeType);
            // The shown filter lists the group among the users, but the stored definition keeps it
            // under IncludeGroups.
            Assert.Equal(new[] { "LANDETRO\\auditor", "LANDETRO\\Auditors" }, shown.Filter.IncludeUsers);
            Assert.Equal(new[] { "weather" }, shown.Filter.IncludeSearchTerms);
            Assert.Equal(Areas.Reports.Models.ReportScheduleType.Weekly, shown.Schedule.ScheduleType);
            Assert.True(shown.Schedule.RunWeeklyRepeatFriday);
            Assert.Equal(new[] { "boss@landetro.example" }, shown.Distribution.EmailRecipientsPDF);
            Assert.Equal(new[] { "LANDETRO\\Auditors" }, new ReportSettingsService().GetReportData("DashboardActivitySearches").Filter.IncludeGroups);
        }

        [Fact]
        public void UnknownUsersAreRefusedAndWhileAnonymizedTheStoredUsersStay()
        {
            // A user name not in the Users table makes the action show the form again with an
            // error under Filter.InvalidIncludeUser.
            var unknown = Post<ActivityController>("Activity", Form("SurfTime", "SurfTime", "Surf", "Filter.IncludeUsers", "LANDETRO\\nobody"));
            // With anonymization on, names such as "User 1" are taken as accepted input, not
            // checked against stored users.
            SettingsStore.Set("SettingsOptions", new Services.Models.SettingsOptions { AnonymizationEnabled = true });
            var anonymized = Post<ActivityController>("Activity", Form("SurfTime", "SurfTime", "Surf", "Filter.IncludeUsers", "User 1"));

            Assert.IsType<ViewResult>(unknown);
            Assert.NotEmpty(((ViewResult)unknown).ViewData.ModelState["Filter.InvalidIncludeUser"].Errors);
            Assert.IsType<RedirectToRouteResult>(anonymized);
            var stored = new ReportSettingsService().GetReportData("SurfTime");
            Assert.Equal("Surf", stored.Name);
            // The report saves, but no display name is stored as a user; a null list counts as
            // empty.
            Assert.Empty(stored.Filter.IncludeUsers ?? Enumerable.Empty<string>());
        }

        [Fact]
        public void ScheduleFromTheDashboardStartsFromItsReportAndSelectionAndSavesANewReport()
        {
            var context = new ReportsHttpContext();
            // The dashboard selection: download only, domain 2 (casino.example) and user 2 (the
            // auditor).
            context.Session["PageData"] = new PageData { BandwidthType = BandwidthType.DownloadOnly, DomainID = 2, UserID = 2 };
            // AddDays(1 - Day) gives the first of the month; on the 17th it adds -16 days.
            context.Session["DateRange"] = new UI.Models.DateRange { DateRangeType = DateRangeType.ThisMonth, StartDate = today.AddDays(1 - today.Day), EndDate = today };

            // With no report id and the second argument true, the action builds the form from the
            // session's page and period instead of loading a report.
            var form = (Report)((ViewResult)Reports<BandwidthController>("Bandwidth", "ReportDetails", context).ReportDetails(null, true)).Model;
            // The built form is posted back unchanged, as a user accepting the defaults would.
            var saved = Reports<BandwidthController>("Bandwidth", "ReportDetails", context).ReportDetails(form);

            Assert.IsType<RedirectToRouteResult>(saved);
            var service = new ReportSettingsService();
            // The only report that is not a template is the new one.
            var entry = service.GetReportEntries(Services.Models.ReportType.Bandwidth).Single(r => !r.Template);
            var report = service.GetReportData(entry.ID);
            // The name is the page's report name with today's date as yyyyMMdd in brackets.
            Assert.Equal("Bandwidth - Download Only (" + today.ToString("yyyyMMdd") + ")", report.Name);
            Assert.Equal("Bandwidth", report.TemplateID);
            Assert.Equal(Services.Models.ReportOnData.DownloadAllowed, report.Filter.ReportOn);
            Assert.Equal(new[] { "casino.example" }, report.Filter.IncludeWebsites);
            Assert.Equal(new[] { "LANDETRO\\auditor" }, report.Filter.IncludeUsers);
            // A dashboard period of this month becomes a monthly schedule over last month.
            Assert.Equal(Services.Models.ReportDateRangeType.LastMonth, report.Filter.DateRangeType);
            Assert.True(report.Schedule.ScheduleEnabled);
            Assert.Equal(Services.Models.ReportScheduleType.Monthly, report.Schedule.ScheduleType);
            Assert.True(report.Distribution.DistributePDF);
            // The offered report the form started from keeps its own name.
            Assert.Equal("Bandwidth - Download Only", service.GetReportData("DashboardBandwidthDownloadOnly").Name);
        }

        [Fact]
        public void PickersOfferCategoriesWithUpdatesPoliciesAndSearchEngines()
        {
            // Policies have a string id, so a fresh Guid text is used.
            Database.Execute("INSERT INTO Policies (Id, Name, Kind) VALUES (@p0, 'No gambling', 'Local')", Guid.NewGuid().ToString());
            var general = Reports<GeneralController>("General", "GetWebsiteCategories");

            var categories = (JsonResult)general.GetWebsiteCategories();
            var policies = (JsonResult)general.GetPolicyNames();
            var engines = (JsonResult)general.GetSearchEngines();

            // Sorted by name, with one entry not among the seeded categories.
            Assert.Equal(new[] { "Gambling", "News", "WebMonitor Updates" }, (IEnumerable<string>)categories.Data);
            Assert.Equal(new[] { "No gambling" }, (IEnumerable<string>)policies.Data);
            Assert.Contains("Google", (IEnumerable<string>)engines.Data);
        }

        [Fact]
        public void DashboardViewerShowsTheReportOfThePageOverItsPeriodAndSelection()
        {
            Database.Execute("INSERT INTO SearchEngines (Id, Name) VALUES (1, 'Google')");
            Database.Execute("INSERT INTO SearchTerms (Id, Name) VALUES (1, 'weather'), (2, 'poker')");
            // Three search requests: weather by user 1 three days back, poker by user 2 three days
            // back, and weather again 20 days back.
            Database.Execute("INSERT INTO WebRequests (Time, UserId, Url, SearchEngineId, SearchTermId) VALUES (@p0, 1, 'http://g/?q=weather', 1, 1), (@p0, 2, 'http://g/?q=poker', 1, 2), (@p1, 1, 'http://g/?q=weather', 1, 1)",
                             today.AddDays(-3).AddHours(10), today.AddDays(-20));
            var context = new FakeHttpContext();
            // The dashboard page state: the searches view with term 1 selected.
            var pageData = new PageData { ActivityType = ActivityType.Searches, SearchTermID = 1 };
            context.Session["PageData"] = pageData;
            // A custom range of the last seven days, passed to the viewer page's session rather
            // than read by the MVC action.
            var range = new UI.Models.DateRange { DateRangeType = DateRangeType.Custom, StartDate = today.AddDays(-7), EndDate = today };

            // Uses the test's own empty Dashboard.ActivityController, built in the Dashboard area.
            var info = (ReportInfo)((ViewResult)TestHost.Controller<Dashboard.ActivityController>("Dashboard", "Activity", "ReportViewer", context).ReportViewer()).Model;
            // dashboardReport=true makes the page take its period and selection from the session
            // instead of the stored filter.
            string html = ViewerPage("reportId=" + info.ID + "&reportName=Searches&dashboardReport=true&reportType=" + info.ReportType, pageData, range);

            Assert.Equal("DashboardActivitySearches", info.ID);
            Assert.Equal("Activity - Searches", info.Name);
            Assert.Equal(DashboardReportType.Activity, info.ReportType);
            // One weather cell: the 20-day-old request is outside the range, and poker is not the
            // selected term.
            Assert.Single(Regex.Matches(html, "<td>weather</td>").Cast<Match>());
            Assert.DoesNotContain("poker", html);
        }

        [Fact]
        public void StoredFilterPeriodAndViewerUsersDecideTheRows()
        {
            var service = new ReportSettingsService();
            var report = service.GetReportData("DashboardActivityFilteredOnlyByPolicy");
            // The stored filter: the Auditors group, no News category, only Filter policy types.
            report.Filter.IncludeGroups = new[] { "LANDETRO\\Auditors" };
            report.Filter.ExcludeCategories = new[] { "News" };
            report.Filter.IncludePolicyTypes = new[] { Services.Models.ReportPolicyType.Filter };
            service.UpdateReportData(report);
            // Of the five rows the test expects only this one; the next is on site 1 (News), then
            // one with no policy, one by user 3, and one outside the period.
            Log(today, 2, 2, action: 2, policy: 1);
            Log(today, 2, 1, action: 2, policy: 1);
            Log(today, 2, 2);
            Log(today, 3, 2, action: 2, policy: 1);
            Log(today.AddDays(-40), 2, 2, action: 2, policy: 1);

            // An empty IncludeUsers list puts no limit on which users the viewer may see.
            var all = Rows("DashboardActivityFilteredOnlyByPolicy", new ReporterBasicFilter { IncludeUsers = new List<long>() });
            // Limited to user 1, who made none of the logged requests, so nothing is left.
            var administratorOnly = Rows("DashboardActivityFilteredOnlyByPolicy", new ReporterBasicFilter { IncludeUsers = new List<long> { 1 } });

            Assert.Equal(new[] { "http://site2/" }, all.Select(r => r["Url"]));
            Assert.Equal("LANDETRO\\auditor", all[0]["User"]);
            Assert.Equal("Blocked", all[0]["Action"]);
            Assert.Empty(administratorOnly);
        }

        [Fact]
        public void DashboardReportsTakeTheDashboardPeriodAndSelectionsInsteadOfTheStoredFilter()
        {
            var service = new ReportSettingsService();
            var report = service.GetReportData("DashboardActivityAllActivity");
            // Category 2 is Gambling, the category of every row logged below, so if the stored
            // filter were applied no row would remain.
            report.Filter.ExcludeCategories = new[] { "Gambling" };
            // The stored limit of one row still applies to a dashboard report.
            report.RecordSetLimit = 1;
            service.UpdateReportData(report);
            Log(today.AddDays(-20), 2, 2, action: 2, policy: 1);
            Log(today.AddDays(-20).AddHours(1), 2, 2, action: 2, policy: 1);
            // Same user and category as the first two rows but with action 8, so the PolicyAction
            // selection has to remove it.
            Log(today.AddDays(-20), 2, 2, action: 8, policy: 1);
            // By user 3, so the UserID selection removes it.
            Log(today.AddDays(-20), 3, 2, action: 2, policy: 1);
            var filter = new ReporterBasicFilter
            {
                DashboardFilter = true,
                DateRange = new ReporterDateRange { StartDate = today.AddDays(-21), EndDate = today.AddDays(-19) },
                CategoryID = 2,
                UserID = 2,
                PolicyAction = ActionType.Blocked,
                IncludeUsers = new List<long>()
            };

            // Of the two rows left the test expects the later one, at 01:00 on that day.
            var rows = Rows("DashboardActivityAllActivity", filter);

            Assert.Single(rows);
            // The row's Time column comes back as text and is parsed in the current culture.
            Assert.Equal(today.AddDays(-20).AddHours(1), DateTime.Parse((string)rows[0]["Time"]));
        }

        /// <summary>
        /// Every report controller lives in the Reports area; the default context keeps added
        /// headers and decodes HTML.
        /// </summary>
        private T Reports<T>(string controller, string action, FakeHttpContext context = null) where T : Controller
        {
            return TestHost.Controller<T>("Reports", controller, action, context ?? new ReportsHttpContext());
        }

        private List<ReportBase> Grid(ReportType type)
        {
            // An empty GridCommand, as the grid sends on its first load; the model's rows come
            // back as ReportBase.
            var grid = (PartialViewResult)Reports<GeneralController>("General", "GetReports").GetReports(new GridCommand(), type);
            return ((GridModel)grid.Model).Data.Cast<ReportBase>().ToList();
        }

        /// <summary>
        /// The report form as the settings page posts it for the report, with the fields given.
        /// </summary>
        private static NameValueCollection Form(string id, string template, string name, params string[] fields)
        {
            // The fields the settings page always posts, so a test passes only what it changes.
            var form = new NameValueCollection
            {
                { "ID", id }, { "SourceID", id }, { "TemplateID", template }, { "Type", "Activity" }, { "Template", "true" },
                { "Name", name }, { "RecordSetLimit", "50" }, { "Filter.DateRangeType", "ThisWeek" }, { "Filter.ReportOn", "All" },
                { "Filter.InvalidIncludeUser", "" }, { "Filter.InvalidExcludeUser", "" }, { "Schedule.ScheduleEnabled", "false" },
                { "Schedule.ScheduleType", "Daily" }, { "Schedule.RunDailyInterval", "1" }, { "Schedule.RunWeeklyInterval", "1" },
                { "Schedule.RunMonthlyInterval", "1" }, { "Distribution.FolderDestinationPDF", ReportSettingsService.ReportsFolder }
            };
            // Tracks keys already given: the first value for a key replaces its default, and later
            // ones are added.
            var given = new HashSet<string>();
            // Fields come in name and value pairs; an odd count makes fields[i + 1] throw on the
            // last name.
            for (int i = 0; i < fields.Length; i += 2)
            {
                if (given.Add(fields[i]))
                {
                    form.Set(fields[i], fields[i + 1]);
                }
                else
                {
                    // A repeated key becomes a list, so "Filter.IncludeUsers" given twice binds to
                    // two values.
                    form.Add(fields[i], fields[i + 1]);
                }
            }
            return form;
        }

        private ActionResult Post<T>(string controller, NameValueCollection form) where T : ReportsControllerBase
        {
            var instance = Reports<T>(controller, "ReportDetails");
            // The form is bound to a Report as the "report" argument, so model state errors are
            // set as a real post sets them.
            return instance.ReportDetails(TestHost.Bind<Report>(instance, "report", form));
        }

        private static List<DataRow> Rows(string reportId, ReporterBasicFilter filter)
        {
            // Only the first data set's table is read, which is the report's main rows.
            return new ReporterService().GetReportData(reportId, filter).Data.First().DataTable.Rows.Cast<DataRow>().ToList();
        }

        /// <summary>
        /// The report viewer page (ReportViewer.aspx) as it loads and renders for the query.
        /// </summary>
        private static string ViewerPage(string query, PageData pageData = null, UI.Models.DateRange range = null)
        {
            // Cleared before the context is built, so no earlier request is current while the page
            // is created.
            HttpContext.Current = null;
            // A real HttpContext over an in-memory writer, since the page uses the query string
            // and session.
            var context = new HttpContext(new HttpRequest("ReportViewer.aspx", "http://localhost/ReportViewer.aspx", query), new HttpResponse(new StringWriter()));
            // An in-process session container, so the page can read PageData and DateRange through
            // context.Session.
            System.Web.SessionState.SessionStateUtility.AddHttpSessionStateToContext(context, new System.Web.SessionState.HttpSessionStateContainer(
                "session", new System.Web.SessionState.SessionStateItemCollection(), new HttpStaticObjectsCollection(), 20, true,
                HttpCookieMode.UseCookies, System.Web.SessionState.SessionStateMode.InProc, false));
            context.Session["PageData"] = pageData;
            context.Session["DateRange"] = range;
            // The page, the log and the stored definitions' serializer read their configuration
            // before the request is current.
            var page = new UI.ReportViewer();
            Infrastructure.Log.Trace.Listeners.ToString();
            new ReportSettingsService().GetReportData("SurfTime");
            // Made current only after the page and services are built and before the page runs.
            HttpContext.Current = context;
            var viewer = new Microsoft.Reporting.WebForms.ReportViewer();
            var error = new System.Web.UI.WebControls.Label { Visible = false };
            var flags = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
            // What the page handler gives the page before its events (Mono's fields).
            typeof(System.Web.UI.Page).GetField("_context", flags).SetValue(page, context);
            typeof(System.Web.UI.Page).GetField("_request", flags).SetValue(page, context.Request);
            // The page's viewer and error label are put in by hand, then rendered after Page_Load
            // fills them.
            typeof(UI.ReportViewer).GetField("ReportViewerControl", flags).SetValue(page, viewer);
            typeof(UI.ReportViewer).GetField("errorLabel", flags).SetValue(page, error);
            typeof(UI.ReportViewer).GetMethod("Page_Load", flags).Invoke(page, new object[] { page, EventArgs.Empty });
            var html = new StringWriter();
            viewer.RenderControl(new System.Web.UI.HtmlTextWriter(html));
            // The error label is rendered too, so a failed load shows up in the returned HTML.
            error.RenderControl(new System.Web.UI.HtmlTextWriter(html));
            // Cleared again so later tests do not inherit this context.
            HttpContext.Current = null;
            return html.ToString();
        }

        private static void History(string reportId, DateTime time, string type, string path)
        {
            // Each run covers the seven days up to its generation time.
            Database.Execute("INSERT INTO ReportHistory (ReportId, GenerationDate, ExportType, StartDate, EndDate, Path) VALUES (@p0, @p1, @p2, @p3, @p4, @p5)",
                             reportId, time, type, time.AddDays(-7), time, path);
        }

        private static void Log(DateTime time, int user, int site, long down = 100, long up = 10, int action = 1, int? policy = null, int threat = 0)
        {
            Database.Execute("INSERT INTO WebRequests (Time, UserId, Url, SiteId, DomainId, CategoryId, BytesDown, BytesUp, Action, PolicyId, Threat) VALUES (@p0, @p1, @p2, @p3, @p3, @p3, @p4, @p5, @p6, @p7, @p8)",
                             time, user, "http://site" + site + "/", site, down, up, action, policy, threat);
        }
    }
}

namespace LANDETRO.WebMonitor.UI.Tests
{
    /// <summary>
    /// A request whose response keeps the headers an action adds, with the server's HTML
    /// decoding.
    /// </summary>
    public class ReportsHttpContext : FakeHttpContext
    {
        /// <summary>
        /// One response and one server per context, so headers an action adds can be read through
        /// this context afterwards.
        /// </summary>
        private readonly HeaderHttpResponse response = new HeaderHttpResponse();
        private readonly DecodingServer server = new DecodingServer();
        public override HttpResponseBase Response { get { return response; } }
        public override HttpServerUtilityBase Server { get { return server; } }
        /// <summary>
        /// Lets a test read the headers without casting Response.
        /// </summary>
        public NameValueCollection Headers { get { return response.Headers; } }
    }

    public class DecodingServer : HttpServerUtilityBase
    {
        /// <summary>
        /// Only HtmlDecode is overridden, and it passes to HttpUtility.
        /// </summary>
        public override string HtmlDecode(string s) { return HttpUtility.HtmlDecode(s); }
    }

    public class HeaderHttpResponse : FakeHttpResponse
    {
        /// <summary>
        /// NameValueCollection keys ignore case, and a header added twice under one name reads as a
        /// comma-joined value.
        /// </summary>
        private readonly NameValueCollection headers = new NameValueCollection();
        public override NameValueCollection Headers { get { return headers; } }
        public override void AddHeader(string name, string value) { headers.Add(name, value); }
    }
}

namespace LANDETRO.WebMonitor.UI.Tests.Dashboard
{
    /// <summary>A dashboard page's controller, for its report viewer action.</summary>
    public class ActivityController : DashboardControllerBase
    {
    }
}
