/*
 * Tests the home area's page and widgets against rows written straight into the database. Those
 * rows are logged WebRequests, open LiveConnections, Notifications, policies and authorization
 * rules. Each test starts from a reset TestHost and an initialized mapper, then gets two users,
 * two categories in one group and two applications. Log and Connect insert one logged request or
 * one live connection with neutral defaults. Home builds a controller over a NoStoreHttpContext,
 * and Model runs one widget action and returns its partial view's model. Most expected values are
 * sums or counts of the rows dated today, with rows dated earlier left out.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web.Mvc;
using LANDETRO.WebMonitor.UI.Areas.Home.Controllers;
using LANDETRO.WebMonitor.UI.Areas.Home.Models;
using LANDETRO.WebMonitor.UI.Services;
using LANDETRO.WebMonitor.UI.Services.Dal;
using LANDETRO.WebMonitor.UI.Services.Models;
using Newtonsoft.Json;
using Xunit;
using TopEntity = LANDETRO.WebMonitor.UI.Areas.Home.Models.TopEntity;
using TopMetric = LANDETRO.WebMonitor.UI.Areas.Home.Models.TopMetric;
using WebSecurityStatus = LANDETRO.WebMonitor.UI.Areas.Home.Models.WebSecurityStatus;

namespace LANDETRO.WebMonitor.UI.Tests
{
    /// <summary>
    /// The home page and its widgets over today's logged traffic, the open connections, the
    /// notifications and the stored choices.
    /// </summary>
    public class HomeTests
    {
        /// <summary>
        /// Read once when the type is initialized, so every test's times are offsets from the same
        /// midnight.
        /// </summary>
        private static readonly DateTime Today = DateTime.Today;

        public HomeTests()
        {
            TestHost.Reset();
            TestHost.InitMapper();
            // User ids 1 and 2 are what Log's and Connect's user argument refers to. Alice's SID
            // is the one StoreRule narrows data to in the bandwidth chart test.
            Database.Execute("INSERT INTO Users (Id, Name, Sid) VALUES (1, 'LANDETRO\\alice', 'S-1-5-21-1-2-3-1001'), (2, 'LANDETRO\\bob', 'S-1-5-21-1-2-3-1002')");
            Database.Execute("INSERT INTO CategoryGroups VALUES (1, 'General')");
            Database.Execute("INSERT INTO Categories VALUES (1, 'News', 1), (2, 'Games', 1)");
            Database.Execute("INSERT INTO Applications (Id, Name) VALUES (1, 'Chat'), (2, 'Video')");
        }

        [Fact]
        public void HomeWaitsForThePostInstallAndThenShowsTheDashboardUncached()
        {
            // Before the post-install flag is set, the home page redirects to the Settings area's
            // PostInstall controller instead of showing the dashboard.
            var unfinished = (RedirectToRouteResult)Home("Index").Index();
            new GeneralSettingsService().SetWebMonPostInstallComplete();
            // NoStoreHttpContext exposes its cache policy as a NoStoreCachePolicy, so the test can
            // read whether NoStore was set.
            var context = new NoStoreHttpContext();
            var page = Home("Index", context).Index();

            Assert.Equal("Settings", unfinished.RouteValues["area"]);
            Assert.Equal("PostInstall", unfinished.RouteValues["controller"]);
            Assert.IsType<ViewResult>(page);
            Assert.True(((NoStoreCachePolicy)context.Response.Cache).NoStore);
        }

        [Fact]
        public void ViewersWithoutTheDashboardRightGoToSettingsThenReportsElseTheUnauthorizedPage()
        {
            new GeneralSettingsService().SetWebMonPostInstallComplete();
            // Exactly one rule is stored at a time: Settings plus Reports leads to PolicySettings,
            // Reports alone leads to Reports, and no rights lead to the static page. The rules are
            // deleted between steps so that only one rule is in force.
            FrameTests.StoreRule(new AuthorizationAccess { ViewSettings = true, ViewReports = true }, TestHost.AdminSid);
            var settings = (RedirectToRouteResult)Home("Index").Index();
            Database.Execute("DELETE FROM AuthorizationRules");
            FrameTests.StoreRule(new AuthorizationAccess { ViewReports = true }, TestHost.AdminSid);
            var reports = (RedirectToRouteResult)Home("Index").Index();
            Database.Execute("DELETE FROM AuthorizationRules");
            FrameTests.StoreRule(new AuthorizationAccess(), TestHost.AdminSid);
            var none = (RedirectResult)Home("Index").Index();

            Assert.True(settings.Permanent);
            Assert.Equal(new object[] { "Manage", "PolicySettings" }, new[] { settings.RouteValues["area"], settings.RouteValues["controller"] });
            Assert.True(reports.Permanent);
            Assert.Equal(new object[] { "Reports", "Reports" }, new[] { reports.RouteValues["area"], reports.RouteValues["controller"] });
            Assert.Equal("~/UserPages/en/Unauthorized.html", none.Url);
            // Checks that the static page the redirect names exists under the web root.
            Assert.True(File.Exists(Path.Combine(TestHost.WebRoot, "UserPages", "en", "Unauthorized.html")));
        }

        [Fact]
        public void OldLinkRedirectsPermanentlyToTheHomePage()
        {
            // This is the Home area's RedirectController, resolved through the kernel.
            var controller = TestHost.CreateKernel().Get<RedirectController>();

            var result = (RedirectToRouteResult)controller.Index();

            Assert.True(result.Permanent);
            Assert.Equal(new object[] { "Home", "Index", "Home" }, new[] { result.RouteValues["controller"], result.RouteValues["action"], result.RouteValues["menu"] });
        }

        [Fact]
        public void SessionsCountClientsConnectedNowAndSeenTodayAndTheBusiestHour()
        {
            Connect(1, null);
            Connect(1, null);
            Connect(null, "10.0.0.9");
            Log(Today.AddHours(9), 1);
            Log(Today.AddHours(9).AddMinutes(30), 2);
            Log(Today.AddHours(10), 1);
            Log(Today.AddDays(-1), 2, ip: "10.0.0.7");

            var status = Model<MonitorStatus>(c => c.MonitorStatus());
            var now = DateTime.Now;
            Connect(2, null);
            Connect(null, "10.0.0.10");
            var busier = Model<MonitorStatus>(c => c.MonitorStatus());

            Assert.Equal(2, status.CurrentWebSessions);
            Assert.Equal(3, status.TotalWebSessions);
            Assert.Equal(2, status.PeakWebSessions);
            Assert.Equal(Today.AddHours(9), status.PeakWebSessionsTimeStamp);
            Assert.Equal(4, busier.PeakWebSessions);
            Assert.InRange(busier.PeakWebSessionsTimeStamp, now, DateTime.Now);
        }

        [Fact]
        public void BandwidthShowsTodaysBytesAndTheLiveThroughputInBinaryUnits()
        {
            // 1024^4 bytes is shown as 1,024.00 GB in the culture's N2 format, so GB is the
            // largest unit. Yesterday's 5000 bytes are left out.
            Log(Today.AddMinutes(1), 1, bytesDown: 1024L * 1024 * 1024 * 1024, bytesUp: 100);
            Log(Today.AddDays(-1), 1, bytesDown: 5000);
            // The expected 3.00 and 1.00 KB/s equal 4096 bytes per second split in the 3000:1000
            // ratio of bytes down to bytes up.
            Connect(1, null, bytesDown: 3000, bytesUp: 1000, bytesPerSecond: 4096);

            var trends = Model<BandwidthTrends>(c => c.BandwidthTrends());

            Assert.Equal(1024.ToString("N2") + " GB", trends.TotalDownload);
            Assert.Equal("100 bytes", trends.TotalUpload);
            Assert.Equal(3.ToString("N2") + " KB/s", trends.DownloadThroughput);
            Assert.Equal(1.ToString("N2") + " KB/s", trends.UploadThroughput);
        }

        [Fact]
        public void BandwidthLatencyIsTheOpenConnectionsAverage()
        {
            var idle = Model<BandwidthTrends>(c => c.BandwidthTrends());
            Connect(1, null, latency: 40);
            Connect(2, null, latency: 90);
            // This row has an EndTime, so it is a closed connection. Its latency of 1000 is kept
            // out of the average, which is (40 + 90) / 2 = 65.
            Database.Execute("INSERT INTO LiveConnections (StartTime, EndTime, Latency) VALUES (@p0, @p0, 1000)", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));

            Assert.Equal(0, idle.Latency);
            Assert.Equal(65, Model<BandwidthTrends>(c => c.BandwidthTrends()).Latency);
        }

        [Fact]
        public void TileChoiceIsStored()
        {
            var before = Model<OverviewStatus>(c => c.OverviewStatus());
            // The licence tile stays hidden until this choice is stored, and it is shown on the
            // next read.
            Home("SetLicenseOverviewAsDefault").SetLicenseOverviewAsDefault(true);
            var after = Model<OverviewStatus>(c => c.OverviewStatus());

            Assert.False(before.IsLicenseVisible);
            Assert.True(after.IsLicenseVisible);
        }

        [Fact]
        public void NotificationsShowTheTotalAndTheTwelveNewest()
        {
            // Thirteen notifications, one minute apart. The widget counts all 13 but lists only 13
            // down to 2, newest first, so message 1 is dropped.
            for (int i = 1; i <= 13; i++)
            {
                Database.Execute("INSERT INTO Notifications (DateTime, Type, Message) VALUES (@p0, 'Info', @p1)", Today.AddMinutes(i).ToString("yyyy-MM-ddTHH:mm:ss"), "message " + i);
            }

            var widget = Model<NotifcationOverview>(c => c.NotificationWidget());

            Assert.Equal(13, widget.TotalNotifications);
            Assert.Equal(Enumerable.Range(2, 12).Reverse().Select(i => "message " + i), widget.Messages);
        }

        [Fact]
        public void PoliciesRankByTheRequestsTheyBlockedSinceTheirLastChange()
        {
            var rules = new FilterRuleSettingsService();
            // Block games changed two days ago and Block news changed today. Block games' two
            // blocks, dated yesterday and today, both count, giving 2. Block news counts only
            // today's block, giving 1: yesterday's predates its change, and the action-1 row does
            // not count. The total is 2 + 1 + 0 = 3, and ActiveSince is LastModified.
            rules.AddOrUpdateUnifiedPolicy(new UnifiedPolicySettings { ID = Guid.NewGuid(), Name = "Quiet", Enabled = true, LastModified = Today });
            rules.AddOrUpdateUnifiedPolicy(new UnifiedPolicySettings { ID = Guid.NewGuid(), Name = "Block news", Enabled = false, LastModified = Today });
            rules.AddOrUpdateUnifiedPolicy(new UnifiedPolicySettings { ID = Guid.NewGuid(), Name = "Block games", Enabled = true, LastModified = Today.AddDays(-2) });
            Database.Execute("INSERT INTO LoggedPolicies (Id, Name) VALUES (1, 'Block games'), (2, 'Block news')");
            Log(Today.AddDays(-1), 1, action: 2, policy: 1);
            Log(Today.AddMinutes(1), 2, action: 2, policy: 1);
            Log(Today.AddDays(-1), 1, action: 2, policy: 2);
            Log(Today.AddMinutes(2), 1, action: 2, policy: 2);
            Log(Today.AddMinutes(3), 1, action: 1, policy: 2);

            var widget = Model<PoliciesOverview>(c => c.PoliciesWidget());

            Assert.Equal(3, widget.TotalBlocked);
            Assert.Equal(new[] { "Block games", "Block news", "Quiet" }, widget.PoliciesStatistics.Select(p => p.Name));
            Assert.Equal(new long[] { 2, 1, 0 }, widget.PoliciesStatistics.Select(p => p.Blocks));
            Assert.Equal(new[] { true, false, true }, widget.PoliciesStatistics.Select(p => p.IsEnabled));
            Assert.Equal(Today.AddDays(-2), widget.PoliciesStatistics.First().ActiveSince);
        }

        [Fact]
        public void LicenseShowsTheEvaluationAndTheUsersHoldingSeatsNewestFirst()
        {
            // Alice's seat is dated by her first request three days ago, not today's. Bob's dates
            // from yesterday, so the newest-first order puts bob first.
            Log(Today.AddDays(-3), 1);
            Log(Today.AddMinutes(1), 1);
            Log(Today.AddDays(-1), 2);

            var widget = Model<LicenseOverview>(c => c.LicenseWidget());

            Assert.True(widget.IsEvaluation);
            Assert.Equal(2, widget.ActiveSeats);
            Assert.Equal(0, widget.AvailableSeats);
            Assert.Equal(new[] { Tuple.Create("LANDETRO\\bob", Today.AddDays(-1)), Tuple.Create("LANDETRO\\alice", Today.AddDays(-3)) }, widget.LicensedUsers);
        }

        [Fact]
        public void TodaysBandwidthIsComparedWithTheDailyAverageOfTheUsersTheViewerSees()
        {
            // Today: 4000 for alice plus 10000 for bob makes 14000. Earlier: 1000 + 3000 + 7000
            // makes 11000, and (14000 + 11000) / 7 = 3571 in integer division.
            Log(Today.AddMinutes(1), 1, bytesDown: 3000, bytesUp: 1000);
            Log(Today.AddMinutes(2), 2, bytesDown: 10000);
            Log(Today.AddDays(-1), 1, bytesDown: 1000);
            Log(Today.AddDays(-3), 1, bytesDown: 2000, bytesUp: 1000);
            Log(Today.AddDays(-2), 2, bytesDown: 7000);

            var all = Model<BandwidthOverview>(c => c.BandwidthWidget());
            // Narrowed to alice: today 4000, average (4000 + 1000 + 3000) / 7 = 1142. The
            // difference is 2858 bytes, and 2858 / 1024 = 2.791015625 KB.
            StoreRule(new AuthorizationAccess { ViewDashboards = true }, "S-1-5-21-1-2-3-1001");
            var chart = JsonConvert.SerializeObject(Home("GetChartData").GetChartData().Data);

            Assert.Equal(14000, all.TodayBandwidth);
            Assert.Equal((14000 + 11000) / 7, all.AverageBandwidth);
            Assert.Equal("{\"bandwidthsData\":[4000,1142],\"difference\":{\"Item1\":2.791015625,\"Item2\":\"KB\"}}", chart);
        }

        [Fact]
        public void WebSecurityCountsTodaysMaliciousAndInfectionAttempts()
        {
            // Today's rows carry threat values 2, 3 and 1, and one row has none. Yesterday's
            // threat row falls outside the counts.
            Log(Today.AddMinutes(1), 1, threat: 2);
            Log(Today.AddMinutes(2), 1, threat: 3);
            Log(Today.AddMinutes(3), 2, threat: 1);
            Log(Today.AddMinutes(4), 2);
            Log(Today.AddDays(-1), 2, threat: 2);

            var status = Model<WebSecurityStatus>(c => c.WebSecurityStatus());

            Assert.Equal(2, status.TotalMaliciousAttempts);
            Assert.Equal(1, status.TotalInfectionAttempts);
        }

        [Fact]
        public void TopListsRankTodaysUsersCategoriesAndApplications()
        {
            // Alice downloads 2048 bytes, shown as 2.00 KB, while bob's 100 down plus 10 up make
            // 110 bytes. News has two users today, and Games has one, since yesterday's row does
            // not count. Video carries alice's bytes and Chat carries bob's.
            Log(Today.AddMinutes(1), 1, bytesDown: 2048, category: 1, application: 2);
            Log(Today.AddMinutes(2), 2, bytesDown: 100, category: 1, application: 1);
            Log(Today.AddMinutes(3), 2, bytesUp: 10, category: 2, application: 1);
            Log(Today.AddDays(-1), 2, bytesDown: 1000000, category: 2);

            var users = Model<List<TopEntity>>(c => c.TopUsers());
            var categories = Model<List<TopEntity>>(c => c.TopWebCategories(TopMetric.ByUsers));
            var applications = Model<List<TopEntity>>(c => c.TopWebApplications(TopMetric.ByBandwidth));

            Assert.Equal(new[] { "LANDETRO\\alice: " + 2.ToString("N2") + " KB", "LANDETRO\\bob: 110 bytes" }, users.Select(e => e.Name + ": " + e.Value));
            Assert.Equal(new[] { "News: 2 users", "Games: 1 user" }, categories.Select(e => e.Name + ": " + e.Value));
            Assert.Equal(new[] { "Video: " + 2.ToString("N2") + " KB", "Chat: 110 bytes" }, applications.Select(e => e.Name + ": " + e.Value));
        }

        [Fact]
        public void ProductStatusShowsTheInstalledBuild()
        {
            // The expected text is built from the same licence information the widget reports.
            var license = new LicensingService().GetLicenseInformation();

            var status = Model<Areas.Dashboard.Models.ProductStatus>(c => c.ProductStatus());

            Assert.Equal(license.ProductVersion + " (build: " + license.BuildVersion + ")", status.CurrentBuildVersion);
            Assert.False(status.NewBuildAvailable);
        }

        private static HomeController Home(string action, FakeHttpContext context = null)
        {
            // Without a given context, each controller gets a new NoStoreHttpContext.
            return TestHost.Controller<HomeController>("Home", "Home", action, context ?? new NoStoreHttpContext());
        }

        private static T Model<T>(Func<HomeController, PartialViewResult> action)
        {
            // Every widget is called on a controller routed to the Widget action, and the lambda
            // chooses which action actually runs.
            return (T)action(Home("Widget")).Model;
        }

        private static void Log(DateTime time, int user, long bytesDown = 0, long bytesUp = 0, int action = 1, int? policy = null, int threat = 0, int? category = null, int? application = null, string ip = null)
        {
            // Times are written as "yyyy-MM-dd HH:mm:ss" text. By default a row has action 1,
            // threat 0 and no IP, category, application or policy.
            Database.Execute("INSERT INTO WebRequests (Time, UserId, Ip, Url, CategoryId, ApplicationId, BytesDown, BytesUp, Action, PolicyId, Threat) " +
                             "VALUES (@p0, @p1, @p2, 'http://site/', @p3, @p4, @p5, @p6, @p7, @p8, @p9)",
                             time.ToString("yyyy-MM-dd HH:mm:ss"), user, ip, category, application, bytesDown, bytesUp, action, policy, threat);
        }

        private static void Connect(int? user, string ip, long bytesDown = 0, long bytesUp = 0, long bytesPerSecond = 0, long latency = 0)
        {
            // StartTime is the present time and no EndTime is written, so the row counts as an
            // open connection.
            Database.Execute("INSERT INTO LiveConnections (StartTime, UserId, Ip, Url, BytesDown, BytesUp, Throughput, Latency) VALUES (@p0, @p1, @p2, 'http://site.example/', @p3, @p4, @p5, @p6)",
                             DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), user, ip, bytesDown, bytesUp, bytesPerSecond, latency);
        }

        /// <summary>A rule giving the signed-in account the rights, over the data of the given user.</summary>
        private static void StoreRule(AuthorizationAccess access, string userSid)
        {
            // ApplyTo is always the admin account, while ViewDataFor limits the visible data to
            // the given user's rows.
            var rule = new AuthorizationRuleSettings
            {
                Id = Guid.NewGuid(),
                Name = "rule",
                Enabled = true,
                ApplyTo = new[] { new WindowsAccount { Sid = TestHost.AdminSid } },
                ViewDataFor = new[] { new WindowsAccount { Sid = userSid } },
                AuthorizationAccess = access
            };
            Database.Execute("INSERT INTO AuthorizationRules (Id, Name, Enabled, Data) VALUES (@p0, @p1, 1, @p2)", rule.Id.ToString(), rule.Name, SettingsStore.ToXml(rule));
        }
    }
}
