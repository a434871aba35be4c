/*
 * Checks the dashboard overview page and its widgets, the nugget strip and the agents grid against
 * rows written into the test database. The constructor resets the test host, builds the object
 * maps and seeds users, categories and sites; tests add web requests through Log, build a context
 * holding a custom date range with Period, and call actions on controllers bound to that context
 * through Overview, Trend, TopEntities and Tasks. Actions that take no range read the period from
 * the context, while Overview without a context gives a fresh one with no stored range. The
 * provider and authorization tests check the same user and range limits below the controllers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Web.Mvc;
using LANDETRO.WebMonitor.UI.Areas.Dashboard.Controllers;
using LANDETRO.WebMonitor.UI.Areas.Dashboard.Models;
using LANDETRO.WebMonitor.UI.Helpers;
using LANDETRO.WebMonitor.UI.Models;
using LANDETRO.WebMonitor.UI.Services.Dal;
using LANDETRO.WebMonitor.UI.Services.DataProvider;
using LANDETRO.WebMonitor.UI.Services.Models;
using Telerik.Web.Mvc;
using Xunit;
using DateRange = LANDETRO.WebMonitor.UI.Services.Models.DateRange;
using Filter = LANDETRO.WebMonitor.UI.Services.Models.Filter;
using AlertLog = LANDETRO.WebMonitor.UI.Areas.Dashboard.Models.AlertLog;
using ProductStatus = LANDETRO.WebMonitor.UI.Areas.Dashboard.Models.ProductStatus;

namespace LANDETRO.WebMonitor.UI.Tests
{
    /// <summary>
    /// The dashboard home: overview page and its widgets over the logged traffic, the nugget strip
    /// and the agents grid.
    /// </summary>
    public class DashboardHomeTests
    {
        /// <summary>
        /// xUnit builds a new instance per test, so this seed runs before each one; ids 1–3 here
        /// are the site and category ids passed to Log.
        /// </summary>
        public DashboardHomeTests()
        {
            TestHost.Reset();
            // The maps the program makes at start.
            TestHost.InitMapper();
            Database.Execute("INSERT INTO Users (Id, Name) VALUES (1, 'LANDETRO\\alice'), (2, 'LANDETRO\\bob')");
            Database.Execute("INSERT INTO CategoryGroups VALUES (1, 'General')");
            Database.Execute("INSERT INTO Categories VALUES (1, 'News', 1), (2, 'Gambling', 1), (3, 'Shopping', 1)");
            Database.Execute("INSERT INTO Sites (Id, Name) VALUES (1, 'news.example'), (2, 'casino.example'), (3, 'shop.example')");
        }

        [Fact]
        public void OverviewKeepsThePeriodAndSendsViewersWithoutTheDashboardRightToTheirReports()
        {
            // The context is kept so the range Index stores on it can be read back afterwards.
            var context = new NoStoreHttpContext();
            var page = Overview("Index", context).Index(Range("12/01/2026", "12/02/2026"));
            // Stored only after the first Index, so only the second call sees a rule giving report
            // access while ViewDashboards stays unset.
            FrameTests.StoreRule(new AuthorizationAccess { ViewReports = true }, TestHost.AdminSid);
            var reportsOnly = (RedirectToRouteResult)Overview("Index").Index(Range("12/01/2026", "12/02/2026"));

            Assert.IsType<ViewResult>(page);
            var range = DateTimeHelper.GetDateRange(context);
            Assert.Equal(new DateTime(2026, 12, 1), range.StartDate);
            // The end date 12/02 is kept through its last millisecond.
            Assert.Equal(new DateTime(2026, 12, 3).AddMilliseconds(-1), range.EndDate);
            Assert.True(reportsOnly.Permanent);
            Assert.Equal("Reports", reportsOnly.RouteValues["area"]);
            Assert.Equal("Starred", reportsOnly.RouteValues["controller"]);
        }

        [Fact]
        public void TrendsArePointsPerDayOfTheRangeOrPerMonthOverSixtyDays()
        {
            // Per day on 12/01–12/03: two requests on the 1st (one logged with action 2), none on
            // the 2nd, one in the last second of the 3rd; the October row is outside this range.
            Log("2026-12-01 09:00:00", 1, 1, 1, bytesDown: 1000);
            Log("2026-12-01 10:00:00", 2, 2, 2, action: 2, bytesDown: 10);
            Log("2026-12-03 23:59:59", 1, 1, 1, searchTerm: "weather");
            Log("2026-10-15 12:00:00", 1, 1, 1);

            var days = Trend(0, "12/01/2026", "12/03/2026");
            var bandwidth = Trend(1, "12/01/2026", "12/03/2026");
            var searches = Trend(3, "12/01/2026", "12/03/2026");
            var months = Trend(0, "10/01/2026", "12/31/2026");

            Assert.Equal("Day", days.ChartType);
            // Series2 counts only the action-2 request of 12/01.
            Assert.Equal(new long[] { 2, 0, 1 }, days.Series1.ToArray());
            Assert.Equal(new long[] { 1, 0, 0 }, days.Series2.ToArray());
            // Chart type 1 sums bytes down: 1000 + 10 on 12/01.
            Assert.Equal(new long[] { 1010, 0, 0 }, bandwidth.Series1.ToArray());
            // Chart type 3 counts the one request with a search term, at 23:59:59 on the last day.
            Assert.Equal(new long[] { 0, 0, 1 }, searches.Series1.ToArray());
            Assert.Equal("Month", months.ChartType);
            // The 92-day range switches to month points: October's row, none in November,
            // December's three.
            Assert.Equal(new long[] { 1, 0, 3 }, months.Series1.ToArray());
            Assert.Equal(3, months.TimePoints.Count());
        }

        [Fact]
        public void TopEntitiesShareTheTopTenAndDropSlicesOfOnePercentOrLess()
        {
            // Category counts in range: News 200, Gambling 98 and Shopping 1; the Shopping row on
            // 11/30 is outside the range.
            for (int i = 0; i < 200; i++)
            {
                Log("2026-12-01 09:00:00", 1, 1, 1);
            }
            for (int i = 0; i < 98; i++)
            {
                Log("2026-12-01 09:00:00", 2, 2, 2, action: i < 3 ? 2 : 1, reputation: 10);
            }
            Log("2026-12-01 09:00:00", 2, 3, 3);
            Log("2026-11-30 09:00:00", 2, 3, 3);
            var context = Period("12/01/2026", "12/01/2026");

            var categories = TopEntities(context, FilterType.Category);
            var blocked = TopEntities(context, FilterType.Blocked);
            var reputation = TopEntities(context, FilterType.Reputation);

            Assert.Equal(new[] { "News", "Gambling" }, categories.Select(c => c.Key).ToArray());
            // Shopping's 1 of 299 is about 0.33 %, so its slice is dropped and the shares are
            // taken over the 298 kept: News is 200 / 298.
            Assert.Equal(200f / 298 * 100, categories[0].Value, 3);
            // Only the first three Gambling rows are logged with action 2, so the blocked pie is
            // all Gambling.
            Assert.Equal(new[] { "Gambling" }, blocked.Select(c => c.Key).ToArray());
            Assert.Equal(100f, blocked[0].Value, 3);
            // Only the Gambling rows carry a reputation (10), labelled "High Risk"; rows without
            // one make no slice.
            Assert.Equal(new[] { "High Risk" }, reputation.Select(c => c.Key).ToArray());
        }

        [Fact]
        public void NuggetsSumTheRangeOnly()
        {
            // Two 90-second rows make 180 surf seconds, shown below as a SurfTime of 3.
            Log("2026-12-01 09:00:00", 1, 1, 1, surfSeconds: 90);
            Log("2026-12-01 10:00:00", 1, 1, 1, surfSeconds: 90);
            // Threat 2, 3 and 1 each appear once on 12/01, giving one malicious, one phishing and
            // one infected.
            Log("2026-12-01 11:00:00", 2, 2, 2, action: 2, threat: 2);
            Log("2026-12-01 11:30:00", 2, 2, 2, action: 2, threat: 3);
            Log("2026-12-01 12:00:00", 2, 2, 2, action: 16, threat: 1);
            Log("2026-12-02 12:00:00", 2, 2, 2, action: 8);
            Database.Execute("INSERT INTO Quarantine (Time, UserId, Url) VALUES ('2026-12-01 12:00:01', 2, 'http://casino.example/setup.exe')");
            var context = Period("12/01/2026", "12/01/2026");

            var monitor = (MonitorNuggets)((PartialViewResult)Overview("MonitorNuggets", context).MonitorNuggets()).Model;
            var security = (SecurityNuggets)((PartialViewResult)Overview("SecurityNuggets", context).SecurityNuggets()).Model;
            var filter = (FilterNuggets)((PartialViewResult)Overview("FilterNuggets", context).FilterNuggets()).Model;
            var nextDay = (FilterNuggets)((PartialViewResult)Overview("FilterNuggets", Period("12/02/2026", "12/02/2026")).FilterNuggets()).Model;

            Assert.Equal(new long[] { 5, 2, 2, 3 }, new long[] { monitor.WebrequestsMonitored, monitor.WebsitesVisited, monitor.UsersMonitored, monitor.SurfTime });
            Assert.Equal(new long[] { 1, 1, 1 }, new[] { security.MaliciousWebsitesBlocked, security.PhishingWebsitesBlocked, security.InfectedFilesDetected });
            Assert.True(security.IsWebSecurityActive);
            // On 12/01 the two action-2 rows give BlocksCount 2, the action-16 row the one warning
            // and the quarantine row the one quarantined file.
            Assert.Equal(new long[] { 2, 1, 1 }, new[] { filter.BlocksCount, filter.WarningsCount, filter.QuarantinedCount });
            Assert.True(filter.IsWebFilteringActive);
            // On 12/02 the action-8 row alone gives the one warning, and the quarantine row is out
            // of range.
            Assert.Equal(new long[] { 0, 1, 0 }, new[] { nextDay.BlocksCount, nextDay.WarningsCount, nextDay.QuarantinedCount });
        }

        [Fact]
        public void AlertsWidgetListsTheAlertsRaisedInTheRangeNewestFirst()
        {
            Database.Execute("INSERT INTO AlertLog (Time, Name, Type, UserName, Message) VALUES " +
                             "('2026-12-01 08:00:00', 'Gambling', 'Monitoring', 'LANDETRO\\bob', 'm1'), " +
                             "('2026-12-01 09:00:00', 'Virus', 'Security', 'LANDETRO\\alice', 'm2'), " +
                             "('2026-12-02 09:00:00', 'Later', 'Bandwidth', NULL, 'm3')");

            // Only the two 12/01 alerts fall in the range; the 12/02 one is left out.
            var alerts = ((IEnumerable<AlertLog>)((PartialViewResult)Overview("Alerts", Period("12/01/2026", "12/01/2026")).Alerts()).Model).ToList();

            // Virus at 09:00 comes before Gambling at 08:00, newest first.
            Assert.Equal(new[] { "Virus", "Gambling" }, alerts.Select(a => a.Name).ToArray());
            // IsSecurity and IsMonitoring follow the Type column.
            Assert.True(alerts[0].IsSecurity && !alerts[0].IsMonitoring);
            Assert.True(alerts[1].IsMonitoring && !alerts[1].IsSecurity);
            Assert.Equal("LANDETRO\\bob", alerts[1].User);
            Assert.Equal(new DateTime(2026, 12, 1, 8, 0, 0), alerts[1].Time);
        }

        [Fact]
        public void TaskListShowsPendingTasksByPriorityAndDismissesOneForGood()
        {
            // The agents task stores keys as Name and Message, which the list is expected to
            // replace with text.
            Database.Execute("INSERT INTO StartupTasks (Id, Priority, Name, Message, Url) VALUES " +
                             "('agents', 2, 'OutdatedAgentsAlertName', 'OutdatedAgentsAlertMessage', '~/Dashboard/Agents'), " +
                             "('search', 1, 'Search terms', 'Set up search term monitoring.', NULL)");

            var before = Tasks();
            Overview("DismissTask").DismissTask("agents");
            // Whether DismissTask removed the row or kept it, this leaves an 'agents' row in the
            // table, so the last assertion shows the dismissal holds even when the task is
            // registered again.
            Database.Execute("INSERT OR IGNORE INTO StartupTasks (Id, Name) VALUES ('agents', 'OutdatedAgentsAlertName')");

            // Lower Priority first: search (1) before agents (2).
            Assert.Equal(new[] { "search", "agents" }, before.Select(t => t.Id).ToArray());
            Assert.Equal("Outdated Agents", before[1].Name);
            Assert.Equal("Some agents are out of date.", before[1].Message);
            Assert.Equal("~/Dashboard/Agents", before[1].Url);
            Assert.Equal(new[] { "search" }, Tasks().Select(t => t.Id).ToArray());
        }

        [Fact]
        public void WebsiteLookupGivesTheEnginesCategoryAndItsReputationBand()
        {
            Database.Execute("INSERT INTO SiteCategorization (Site, Category, ReputationIndex) VALUES (@p0, @p1, @p2)", "news.example", "Shopping", 70);

            // The host is uppercase and the URL has a path and query, yet the news.example row is
            // still found.
            object known = ((JsonResult)Overview("GetWebsiteCategoryAndReputationIndex").GetWebsiteCategoryAndReputationIndex("http://NEWS.example/page?x=1")).Data;
            object bare = ((JsonResult)Overview("GetWebsiteCategoryAndReputationIndex").GetWebsiteCategoryAndReputationIndex("news.example")).Data;
            // A site with no categorization row gets an empty category and the "High Risk" band.
            object unknown = ((JsonResult)Overview("GetWebsiteCategoryAndReputationIndex").GetWebsiteCategoryAndReputationIndex("unknown.example")).Data;

            Assert.Equal("Shopping", (string)Property(known, "Category"));
            Assert.Equal(70, (int)Property(known, "ReputationIndex"));
            // A reputation index of 70 falls in the "Benign" band.
            Assert.Equal("Benign", (string)Property(known, "ReputationIdicator"));
            Assert.Equal(70, (int)Property(bare, "ReputationIndex"));
            Assert.Equal(string.Empty, (string)Property(unknown, "Category"));
            Assert.Equal("High Risk", (string)Property(unknown, "ReputationIdicator"));
        }

        [Fact]
        public void ProductStatusShowsTheEvaluationWithoutSeatCountsAndNoNewerBuild()
        {
            // With only the constructor's seed, the status is expected to be an evaluation
            // starting today and running 30 days.
            var status = (ProductStatus)((PartialViewResult)Overview("ProductStatus").ProductStatus()).Model;

            Assert.False(status.ValidLicense);
            Assert.True(status.WebFilter && status.WebSecurity);
            Assert.Equal(-1, status.LicensedSeats);
            Assert.Equal(0, status.UsedSeats);
            Assert.Equal(DateTime.Today, status.LicenseStart);
            Assert.Equal(DateTime.Today.AddDays(30), status.LicenseExpiry);
            Assert.False(status.NewBuildAvailable);
        }

        [Fact]
        public void LightDatabaseAlertShowsUntilAnEngineUpdateIsStarted()
        {
            // The gateway engine's update requests outlive a test: none left running, as when fresh.
            var engines = TestHost.Controller<UI.Areas.Settings.Controllers.SecurityEnginesController>("Settings", "SecurityEngines", "UpdateNow");
            // Enum.GetValues walks every AutoUpdateEntity value, so no engine's update is left
            // running.
            foreach (AutoUpdateEntity engine in Enum.GetValues(typeof(AutoUpdateEntity)))
            {
                engines.CancelUpdate(engine);
            }
            Func<bool> alert = () => (bool)((PartialViewResult)Overview("LightDatabaseAlert").LightDatabaseAlert()).ViewBag.ShowLightDatabaseAlert;

            // Read before any update starts, so it shows the alert; after one engine's UpdateNow
            // the second read hides it.
            var fresh = alert();
            engines.UpdateNow(AutoUpdateEntity.Kaspersky);

            Assert.True(fresh);
            Assert.False(alert());
        }

        [Fact]
        public void NuggetStripShowsTheNuggetsThePageGives()
        {
            var nuggets = new[] { new NuggetViewModel { Name = "Web requests", Value = "12", Details = "Avg 4 / Day" } };

            var result = (PartialViewResult)TestHost.Controller<NuggetsController>("Dashboard", "Nuggets", "Index").Index(nuggets);

            // The action passes the given array on as its model without copying it.
            Assert.Same(nuggets, result.Model);
        }

        [Fact]
        public void AgentsGridFiltersSortsAndPagesTheAgents()
        {
            // A1 and A3 are version 2, A2 version 1 and outdated; A3 has never made a request.
            Database.Execute("INSERT INTO Agents (Id, Ip, UserName, Version, Build, LastRequest, Outdated) VALUES " +
                             "('A1', '10.0.0.1', 'LANDETRO\\alice', 2, 100, '2026-12-13 09:00:00', 0), " +
                             "('A2', '10.0.0.2', 'LANDETRO\\bob', 1, 90, '2026-12-01 08:00:00', 1), " +
                             "('A3', '10.0.0.3', 'LANDETRO\\bob', 2, 100, NULL, 0)");
            var agents = TestHost.Controller<AgentsController>("Dashboard", "Agents", "GetAgentsItems");

            // Descending by Version: A1 and A3 on page 1, A2 alone on page 2, with Total counting
            // all three.
            var firstPage = Grid(agents, new AgentsData(), 1, 2, "Version", ListSortDirection.Descending);
            var secondPage = Grid(agents, new AgentsData(), 2, 2, "Version", ListSortDirection.Descending);
            // The user name filter ignores case, matching bob's two agents.
            var bobs = Grid(agents, new AgentsData { UserName = "landetro\\BOB" }, 1, 10, "IP", ListSortDirection.Ascending);
            // The search text matches part of A3's IP, 10.0.0.3.
            var search = Grid(agents, new AgentsData { SearchText = "0.0.3" }, 1, 10, null, ListSortDirection.Ascending);
            // Only A2 is version 1, so it is the one row left.
            var version = Grid(agents, new AgentsData { AgentVersion = 1, LastRequest = new DateTime(2026, 11, 1) }, 1, 10, null, ListSortDirection.Ascending);

            Assert.Equal(new[] { "A1", "A3" }, firstPage.Data.Cast<AgentsGridLine>().Select(a => a.ID).ToArray());
            Assert.Equal(3, firstPage.Total);
            var outdated = secondPage.Data.Cast<AgentsGridLine>().Single();
            Assert.Equal("A2", outdated.ID);
            Assert.True(outdated.Outdated);
            Assert.Equal(new DateTime(2026, 12, 1, 8, 0, 0), outdated.LastRequest);
            Assert.Equal(new[] { "10.0.0.2", "10.0.0.3" }, bobs.Data.Cast<AgentsGridLine>().Select(a => a.IP).ToArray());
            Assert.Equal(2, bobs.Total);
            Assert.Equal(new[] { "A3" }, search.Data.Cast<AgentsGridLine>().Select(a => a.ID).ToArray());
            Assert.Equal(new[] { "A2" }, version.Data.Cast<AgentsGridLine>().Select(a => a.ID).ToArray());
        }

        [Fact]
        public void ProviderQueriesKeepToTheWholeRangeAndTheUsersTheViewerMaySee()
        {
            // The first and last rows sit just outside 12/01 and the middle two at its first and
            // last instants, so only those two count.
            Log("2026-11-30 23:59:59", 1, 1, 1);
            Log("2026-12-01 00:00:00", 1, 1, 1);
            Log("2026-12-01 23:59:59.999", 2, 2, 2);
            Log("2026-12-02 00:00:00", 2, 2, 2);
            Database.Execute("INSERT INTO Quarantine (Time, UserId, Url) VALUES ('2026-12-01 12:00:00', 1, 'a'), ('2026-12-01 12:00:00', 2, 'b')");
            var provider = new DashboardOverviewPageDataProvider();
            var range = new DateRange { StartDate = new DateTime(2026, 12, 1), EndDate = new DateTime(2026, 12, 2).AddMilliseconds(-1) };

            // An empty ViewDataForUsers is expected to restrict nothing: both in-range requests
            // count.
            var everyone = provider.GetOverviewMonitorNuggets(new Filter { DateRange = range, ViewDataForUsers = new long[0] });
            var alice = provider.GetOverviewMonitorNuggets(new Filter { DateRange = range, ViewDataForUsers = new long[] { 1 } });
            var aliceQuarantine = provider.GetOverviewFilterNuggets(new Filter { DateRange = range, ViewDataForUsers = new long[] { 1 } });
            var aliceUsers = provider.GetEntitiesStatisticsByActivity(new Filter { DateRange = range, ViewDataForUsers = new long[] { 1 }, Type = FilterType.User });
            // Page 2 of size 1 over the two sites in range returns the second, news.example.
            var pageTwo = provider.GetEntitiesStatisticsByActivity(new Filter { DateRange = range, Type = FilterType.Site, PageInfo = new PageInfo { Page = 2, PageSize = 1 } });

            Assert.Equal(2, everyone.WebrequestsMonitored);
            Assert.Equal(1, alice.WebrequestsMonitored);
            Assert.Equal(1, aliceQuarantine.QuarantinedCount);
            Assert.Equal(new[] { "LANDETRO\\alice" }, aliceUsers.Select(u => u.Name).ToArray());
            Assert.Equal(new[] { "news.example" }, pageTwo.Select(s => s.Name).ToArray());
        }

        [Fact]
        public void ViewersRestrictedToSomeUsersSeeOnlyTheirDataOnTheOverview()
        {
            // Gives alice the Sid the rule below names, so the rule can be matched to user 1.
            Database.Execute("UPDATE Users SET Sid = 'S-1-5-21-1-2-3-2001' WHERE Id = 1");
            var rule = new AuthorizationRuleSettings
            {
                Id = Guid.NewGuid(),
                Name = "Alice's manager",
                Enabled = true,
                ApplyTo = new[] { new WindowsAccount { Sid = TestHost.AdminSid } },
                ViewDataFor = new[] { new WindowsAccount { Name = "LANDETRO\\alice", Sid = "S-1-5-21-1-2-3-2001" } },
                AuthorizationAccess = new AuthorizationAccess { ViewDashboards = true }
            };
            // The rule is stored as XML in AuthorizationRules, applying to the admin Sid and
            // limiting its view to alice.
            Database.Execute("INSERT INTO AuthorizationRules (Id, Name, Enabled, Data) VALUES (@p0, @p1, 1, @p2)", rule.Id.ToString(), rule.Name, SettingsStore.ToXml(rule));
            Log("2026-12-01 09:00:00", 1, 1, 1);
            Log("2026-12-01 09:00:00", 2, 2, 2);
            Log("2026-12-01 09:00:00", 2, 2, 2);

            // Bob has two rows to alice's one, yet only alice is expected in the top users.
            var top = TopEntities(Period("12/01/2026", "12/01/2026"), FilterType.User);

            Assert.Equal(new[] { "LANDETRO\\alice" }, top.Select(u => u.Key).ToArray());
        }

        /// <summary>
        /// Site and category are separate ids here, and every row gets the same url.
        /// </summary>
        private static void Log(string time, int user, int site, int category, int action = 1, long bytesDown = 0, int surfSeconds = 0, int threat = 0, int? reputation = null, string searchTerm = null)
        {
            object term = null;
            if (searchTerm != null)
            {
                // INSERT OR IGNORE keeps one SearchTerms row per name, so repeated terms share the
                // id the next query reads back.
                Database.Execute("INSERT OR IGNORE INTO SearchTerms (Name) VALUES (@p0)", searchTerm);
                term = Database.Query("SELECT Id FROM SearchTerms WHERE Name = @p0", r => r.GetInt64(0), searchTerm).Single();
            }
            Database.Execute("INSERT INTO WebRequests (Time, UserId, Url, SiteId, CategoryId, Action, BytesDown, SurfSeconds, Threat, ReputationIndex, SearchTermId) " +
                             "VALUES (@p0, @p1, 'http://site/', @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9)",
                             time, user, site, category, action, bytesDown, surfSeconds, threat, reputation, term);
        }

        private static JSDateRange Range(string start, string end)
        {
            return new JSDateRange { DateRangeType = "Custom", StartDate = start, EndDate = end };
        }

        private static FakeHttpContext Period(string start, string end)
        {
            var context = new NoStoreHttpContext();
            DateTimeHelper.SetDateRange(context, Range(start, end));
            return context;
        }

        private static OverviewController Overview(string action, FakeHttpContext context = null)
        {
            // Without a context the controller gets a fresh one with no stored range.
            return TestHost.Controller<OverviewController>("Dashboard", "Overview", action, context ?? new NoStoreHttpContext());
        }

        private static OverviewChartPanelViewModel Trend(int type, string start, string end)
        {
            // type picks the chart: 0 counts requests, 1 sums bytes down and 3 counts search
            // terms, as the trend test checks.
            return (OverviewChartPanelViewModel)((PartialViewResult)Overview("TrendsChart", Period(start, end)).TrendsChart(type)).Model;
        }

        private static List<KeyValuePair<string, float>> TopEntities(FakeHttpContext context, FilterType type)
        {
            return ((IEnumerable<KeyValuePair<string, float>>)((PartialViewResult)Overview("TopEntities", context).TopEntities(type)).Model).ToList();
        }

        private static List<TaskItem> Tasks()
        {
            return ((IEnumerable<TaskItem>)((PartialViewResult)Overview("TaskList").TaskList()).Model).ToList();
        }

        private static GridModel Grid(AgentsController agents, AgentsData data, int page, int size, string sort, ListSortDirection direction)
        {
            var command = new GridCommand { Page = page, PageSize = size };
            if (sort != null)
            {
                command.SortDescriptors.Add(new SortDescriptor { Member = sort, SortDirection = direction });
            }
            return (GridModel)((PartialViewResult)agents.GetAgentsItems(command, data)).Model;
        }

        private static object Property(object value, string name)
        {
            // The result objects are read by property name through reflection since their type is
            // not known here; a missing name makes GetProperty return null and the call throw.
            return value.GetType().GetProperty(name).GetValue(value, null);
        }
    }
}
