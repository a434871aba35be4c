/*
 * Tests the dashboard's live pages (real-time traffic, quarantine and quotas) by calling their
 * controllers' actions against a test database that the constructor resets and seeds before each
 * test. Helpers insert live connections, quarantined items and quota use, build HTTP contexts that
 * carry a custom date range, and unwrap the GridModel from the PartialViewResult an action
 * returns. The real-time list and grid actions get the same context that RealTimeContent was first
 * called with, so that call must come first. Some tests also drive the served pages through
 * PageHost in a fresh session, to check that a form's post acts and a bare GET link does not.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Web.Mvc;
using LANDETRO.WebMonitor.UI.Areas.Dashboard.Controllers;
using LANDETRO.WebMonitor.UI.Areas.Dashboard.Models;
using LANDETRO.WebMonitor.UI.Helpers;
using LANDETRO.WebMonitor.UI.Models;
using LANDETRO.WebMonitor.UI.Services;
using LANDETRO.WebMonitor.UI.Services.Dal;
using LANDETRO.WebMonitor.UI.Services.Models;
using Telerik.Web.Mvc;
using Ninject;
using Xunit;
using PolicyType = LANDETRO.WebMonitor.UI.Areas.Dashboard.Models.PolicyType;

namespace LANDETRO.WebMonitor.UI.Tests
{
    /// <summary>
    /// The dashboard's live pages: real-time traffic over the gateway's live connections, the
    /// quarantine and the web browsing quotas.
    /// </summary>
    public class DashboardRealTimeTests
    {
        /// <summary>
        /// Fixed ids let the quota policies and their QuotaUse rows share a policy id, so an
        /// assertion can compare PolicyId with Work.ToString().
        /// </summary>
        private static readonly Guid Work = new Guid("11111111-1111-1111-1111-111111111111");
        private static readonly Guid Media = new Guid("22222222-2222-2222-2222-222222222222");

        /// <summary>
        /// xUnit builds a new instance for each test, so this reset and seeding run before every
        /// test.
        /// </summary>
        public DashboardRealTimeTests()
        {
            TestHost.Reset();
            // User ids 1 and 2 are the ones that Connection, Held and the QuotaUse rows refer to.
            Database.Execute("INSERT INTO Users (Id, Name) VALUES (1, 'LANDETRO\\alice'), (2, 'LANDETRO\\bob')");
            Database.Execute("INSERT INTO CategoryGroups VALUES (1, 'General')");
            Database.Execute("INSERT INTO Categories VALUES (1, 'News', 1), (2, 'Streaming', 1)");
            Database.Execute("INSERT INTO Domains (Id, Name) VALUES (1, 'news.example'), (2, 'video.example')");
            Database.Execute("INSERT INTO Sites (Id, Name) VALUES (1, 'www.news.example'), (2, 'cdn.video.example')");
            // The quarantine tests expect policy 1 (Type 3) to show as "Download" and policy 2
            // (Type 2) to fall under the Security filter.
            Database.Execute("INSERT INTO LoggedPolicies (Id, Name, Type) VALUES (1, 'Block downloads', 3), (2, 'Virus scan', 2), (3, 'No gambling', 1)");
        }

        // Real-time traffic

        [Fact]
        public void RealTimePageStartsOnTheActiveConnectionsAndIsNeverStored()
        {
            // The test reads this context's Response.Cache as a NoStoreCachePolicy to check that
            // the page asked not to be stored.
            var context = new ServerHttpContext();
            var page = (ViewResult)RealTime("Index", context).Index(new RealTimeTrafficData());

            var data = (RealTimeTrafficData)page.Model;
            // A fresh RealTimeTrafficData is expected to default to active connections, refreshed
            // every 3 seconds.
            Assert.Equal(TrafficType.ActiveConnections, data.TrafficType);
            Assert.Equal(3, data.RefreshInterval);
            Assert.True(((NoStoreCachePolicy)context.Response.Cache).NoStore);
        }

        [Fact]
        public void ConnectionListShowsTheOpenConnectionsOfTheSnapshotSortedAndPaged()
        {
            // Connection 3 has no user and connection 4 ended a second ago; a Total of 3 shows
            // that the closed one is left out of the active list.
            Connection(1, 11, 1, "10.0.0.1", "http://www.news.example/today", 1, 500);
            Connection(2, 12, 2, "10.0.0.2", "http://cdn.video.example/movie.mp4", 2, 9000);
            Connection(3, 13, null, "10.0.0.3", "http://www.news.example/", 1, 100);
            Connection(4, 14, 1, "10.0.0.1", "http://cdn.video.example/closed", 2, 7000, DateTime.Now.AddSeconds(-1));
            var context = Snapshot(TrafficType.ActiveConnections);

            // Page 1 of 2 rows sorted by Downloaded descending gives connection 2 (9000) then 1
            // (500); page 2, unsorted, holds connection 3 (100) alone.
            var first = ListItems(context, 1, 2, "Downloaded", ListSortDirection.Descending);
            var second = ListItems(context, 2, 2, null, ListSortDirection.Ascending);

            Assert.Equal(3, first.Total);
            var rows = first.Data.Cast<RealTimeProcess>().ToList();
            Assert.Equal(new uint[] { 2, 1 }, rows.Select(r => r.ID).ToArray());
            // Connection 2 was inserted with kill password 12 and user 2, so its row must carry
            // both.
            Assert.Equal(12u, rows[0].KillPass);
            Assert.Equal("LANDETRO\\bob", rows[0].User);
            Assert.Equal(new uint[] { 3 }, second.Data.Cast<RealTimeProcess>().Select(r => r.ID).ToArray());
            // Index keeps counting across pages: the only row of page 2 is the third row overall.
            Assert.Equal(3, second.Data.Cast<RealTimeProcess>().Single().Index);
        }

        [Fact]
        public void ConnectionsAreGroupedByUserAndAddressCategoryDomainOrSite()
        {
            // Connections 1 and 2 share user 1 and one IP, so the user group shows 2 requests;
            // connection 3 has no user and is grouped under its IP alone.
            Connection(1, 11, 1, "10.0.0.1", "http://www.news.example/a", 1, 100, up: 20);
            Connection(2, 12, 1, "10.0.0.1", "http://cdn.video.example/b", 2, 300);
            Connection(3, 13, null, "10.0.0.3", "http://www.news.example/c", 1, 50);
            var context = Snapshot(TrafficType.ActiveConnections);

            // The first grid is expected to name a user group as "user(ip)" and an anonymous one
            // as the bare IP.
            var users = Grouped(context, GridType.Users, GridSubIndex.First, null);
            var categories = Grouped(context, GridType.Categories, GridSubIndex.First, null);
            // The upper-case search "CDN" must still match the lower-case site name.
            var sites = Grouped(context, GridType.Websites, GridSubIndex.Second, "CDN");

            Assert.Equal(new[] { "LANDETRO\\alice(10.0.0.1)", "10.0.0.3" }, users.Select(u => u.Name).ToArray());
            Assert.Equal(2, users[0].Requests);
            Assert.Equal(new[] { "News", "Streaming" }, categories.Select(c => c.Name).ToArray());
            // Sites 1 and 2 double as category ids, so News gets connections 1 and 3 (2 requests)
            // and Streaming gets connection 2 (1 request).
            Assert.Equal(new long[] { 2, 1 }, categories.Select(c => c.Requests).ToArray());
            Assert.Equal(new[] { "cdn.video.example" }, sites.Select(s => s.Name).ToArray());
        }

        [Fact]
        public void ConnectionsAreThoseOfTheDrilledNamesOpenOrClosedWithinTheWindow()
        {
            Connection(1, 11, 1, "10.0.0.1", "http://www.news.example/a", 1, 100);
            Connection(2, 12, 1, "10.0.0.1", "http://cdn.video.example/b", 2, 300, DateTime.Now.AddSeconds(-2));
            Connection(3, 13, 1, "10.0.0.1", "http://cdn.video.example/c", 2, 300, DateTime.Now.AddMinutes(-5));
            Connection(4, 14, 2, "10.0.0.2", "http://www.news.example/d", 1, 100);
            // The data provider is taken from the test kernel directly, without a controller.
            var provider = TestHost.CreateKernel().Get<LANDETRO.WebMonitor.UI.Services.DataProvider.DashboardRealTimeTrafficPageDataProvider>();

            // In a 10-second window connection 2, closed 2 seconds ago, is kept but marked
            // inactive; connection 3, closed 5 minutes ago, and connection 4 of user 2 are left
            // out.
            var alice = provider.GetConnections(new RealTimeFilter { User = "LANDETRO\\alice(10.0.0.1)" }, TimeSpan.FromSeconds(10)).ToList();
            // A user given without "(ip)" together with category and domain still selects
            // connection 2; connection 3 falls outside the window.
            var streaming = provider.GetConnections(new RealTimeFilter { Category = "Streaming", Domain = "video.example", User = "LANDETRO\\alice" }, TimeSpan.FromSeconds(10)).ToList();

            Assert.Equal(new uint[] { 1, 2 }, alice.Select(c => c.KillID).ToArray());
            Assert.Equal(new[] { true, false }, alice.Select(c => c.IsActive).ToArray());
            Assert.Equal(new uint[] { 2 }, streaming.Select(c => c.KillID).ToArray());
        }

        [Fact]
        public void TopConnectionsAreTheTenThatDownloadedMost()
        {
            for (int i = 1; i <= 12; i++)
            {
                // Connection i downloads i×1000 bytes; only connection 12 is closed, one second
                // ago.
                Connection(i, i, 1, "10.0.0.1", "http://www.news.example/" + i, 1, i * 1000, i == 12 ? DateTime.Now.AddSeconds(-1) : (DateTime?)null);
            }
            var controller = RealTime("GetRealTimeProcesses", new ServerHttpContext());

            var top = ((GridModel)((PartialViewResult)controller.GetRealTimeProcesses(new GridCommand(), new RealTimeTrafficData(), 5)).Model)
                      .Data.Cast<RealTimeProcess>().ToList();

            // Range(3, 10) reversed is IDs 12 down to 3: the ten largest downloads, the closed
            // connection 12 included, with 1 and 2 dropped.
            Assert.Equal(Enumerable.Range(3, 10).Reverse().Select(i => (uint)i).ToArray(), top.Select(p => p.ID).ToArray());
            Assert.Equal(Enumerable.Range(1, 10).ToArray(), top.Select(p => p.Index).ToArray());
        }

        [Fact]
        public void CountersAreTheConnectionsAndTheirBytes()
        {
            // Connection 2 closed a second ago and still counts; connection 3, closed an hour ago,
            // does not.
            Connection(1, 11, 1, "10.0.0.1", "http://www.news.example/a", 1, 100, up: 20);
            Connection(2, 12, 2, "10.0.0.2", "http://cdn.video.example/b", 2, 300, DateTime.Now.AddSeconds(-1));
            Connection(3, 13, 2, "10.0.0.2", "http://cdn.video.example/c", 2, 5000, DateTime.Now.AddHours(-1));

            var json = (JsonResult)RealTime("GetActivityAndBandwidthUsage", new ServerHttpContext()).GetActivityAndBandwidthUsage(new RealTimeTrafficData(), 5);

            Assert.Equal(2, Property(json.Data, "numOfConnections"));
            // 100 down plus 20 up from connection 1 plus 300 from connection 2 gives 420.
            Assert.Equal(420UL, Property(json.Data, "bytesTransffered"));
        }

        [Fact]
        public void TerminatingRemovesExactlyTheConnectionsWhoseIdAndPasswordMatch()
        {
            for (int i = 1; i <= 4; i++)
            {
                // Connection i gets kill password 100 + i, so only pairs like 2/102 match.
                Connection(i, 100 + i, 1, "10.0.0.1", "http://www.news.example/" + i, 1, 10);
            }
            var controller = RealTime("TerminateConnections", new ServerHttpContext());

            // The values use MVC's indexed-collection form: each "processes.Index" value names the
            // [n] prefix of one bound item.
            controller.TerminateConnections(TestHost.Bind<IEnumerable<RealTimeConnection>>(controller, "processes", new NameValueCollection
            {
                { "processes.Index", "2" }, { "processes[2].ID", "2" }, { "processes[2].KillPass", "102" },
                { "processes.Index", "4" }, { "processes[4].ID", "4" }, { "processes[4].KillPass", "104" }
            }));
            // ID 3 with a wrong kill password must leave connection 3 in place.
            controller.TerminateConnections(new[] { new RealTimeConnection { ID = 3, KillPass = 999 } });

            Assert.Equal(new long[] { 1, 3 }, Database.Query("SELECT Id FROM LiveConnections ORDER BY Id", r => r.GetInt64(0)).ToArray());

            // From the page: its form's post terminates the checked connection; a bare link, none.
            const string page = "/Dashboard/RealTimeTraffic/Index?TrafficType=ActiveConnections";
            // The page host runs in a new session; INSERT OR REPLACE with ids 901 makes the rows
            // exist whatever its database already holds.
            PageHost.Pages.NewSession();
            PageHost.Pages.Execute("INSERT OR REPLACE INTO Users (Id, Name) VALUES (901, 'LANDETRO\\carol')");
            PageHost.Pages.Execute("INSERT OR REPLACE INTO CategoryGroups (Id, Name) VALUES (901, 'General')");
            PageHost.Pages.Execute("INSERT OR REPLACE INTO Categories (Id, Name, GroupId) VALUES (901, 'News', 901)");
            PageHost.Pages.Execute("INSERT OR REPLACE INTO Sites (Id, Name) VALUES (901, 'site901.example')");
            PageHost.Pages.Execute("INSERT OR REPLACE INTO Domains (Id, Name) VALUES (901, 'domain901.example')");
            // Only the two connections planted below should be on the page.
            PageHost.Pages.Execute("DELETE FROM LiveConnections");
            foreach (var id in new[] { 1, 2 })
            {
                // The connections started 5 seconds ago and have no EndTime, so they show as open.
                PageHost.Pages.Execute("INSERT INTO LiveConnections (Id, KillPass, UserId, Ip, Url, SiteId, DomainId, CategoryId, StartTime, Status) VALUES (@p0, @p1, 901, '10.0.0.1', @p2, 901, 901, 901, @p3, 'Downloading')",
                                       id, 100 + id, "http://www.news.example/page" + id, DateTime.Now.AddSeconds(-5).ToString("yyyy-MM-dd HH:mm:ss"));
            }
            // This bare GET names connection 2 with its right password; the later check that page2
            // is still listed shows that a GET terminates nothing.
            PageHost.Pages.Send("GET", "/Dashboard/RealTimeTraffic/TerminateConnections?processes.Index=2&processes%5B2%5D.ID=2&processes%5B2%5D.KillPass=102");
            // PageScript posts the page's TerminateConnections form with connection 1 checked and
            // is expected to report a reload.
            Assert.Equal("reloaded", PageScript.Submit(page, "TerminateConnections", null, "processes.Index", "1"));
            string after = PageHost.Pages.Send("GET", page);
            Assert.DoesNotContain("news.example/page1", after);
            Assert.Contains("news.example/page2", after);
        }

        // Quarantine

        [Fact]
        public void QuarantineListsTheHeldItemsOfThePeriodWithTheirUserAndPolicyType()
        {
            // Held's fourth argument is a LoggedPolicies id; the Quarantine ids come out as 1 to 4
            // in insertion order.
            Held(1, "2026-12-01 09:00:00", 1, 1, "http://www.news.example/a.exe");
            Held(2, "2026-12-01 10:00:00", 2, 2, "http://cdn.video.example/b.zip");
            Held(3, "2026-12-02 10:00:00", 2, 3, "http://cdn.video.example/c.zip");
            Held(4, "2026-12-01 11:00:00", 1, 3, "http://www.news.example/d.exe");
            // Item 4 falls in the period but is approved, and a Total of 2 shows that approved
            // items are not listed; item 3 is outside the one-day period.
            Database.Execute("UPDATE Quarantine SET Approved = 1 WHERE Id = 4");
            // Period's dates are month/day/year strings, as a JSDateRange carries them.
            var context = Period("12/01/2026", "12/01/2026");

            var all = QuarantineItems(context, new QuarantineData(), "Date", ListSortDirection.Ascending);
            var security = QuarantineItems(context, new QuarantineData { PolicyType = PolicyType.Security }, null, ListSortDirection.Ascending);
            // The upper-case search text must match user 2's name regardless of case, selecting
            // item 2.
            var search = QuarantineItems(context, new QuarantineData { SearchText = "BOB" }, null, ListSortDirection.Ascending);

            Assert.Equal(2, all.Total);
            var rows = all.Data.Cast<QuarantineGridLine>().ToList();
            Assert.Equal(new[] { 1, 2 }, rows.Select(r => r.Id).ToArray());
            Assert.Equal("LANDETRO\\alice", rows[0].User);
            Assert.Equal("Download", rows[0].PolicyType);
            // Held builds the IP from the user id, so user 1's item carries the IP ending in 1.
            Assert.Equal("10.0.0.1", rows[0].Ip);
            Assert.Equal(new[] { 2 }, security.Data.Cast<QuarantineGridLine>().Select(r => r.Id).ToArray());
            Assert.Equal(new[] { 2 }, search.Data.Cast<QuarantineGridLine>().Select(r => r.Id).ToArray());

            // A policy type's drill-down keeps the page's user filter, encoded once.
            PageHost.Pages.NewSession();
            PageHost.Pages.Execute("INSERT OR REPLACE INTO Users (Id, Name) VALUES (901, 'LANDETRO\\carol')");
            PageHost.Pages.Execute("INSERT INTO Quarantine (Time, UserId, Url) VALUES (@p0, 901, 'http://www.news.example/e.exe')", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
            // In the HTML the link's separator is "&amp;" and the user's backslash is "%5C", so a
            // value encoded twice ("%255C") would not match.
            Assert.Contains("PolicyType=0&amp;UserName=LANDETRO%5Ccarol\"", PageHost.Pages.Send("GET", "/Dashboard/Quarantine/Index?UserName=LANDETRO%5Ccarol"));
        }

        [Fact]
        public void QuarantineStatisticsCountTheHeldItemsByPolicyAndItsType()
        {
            // Items 1 and 2 are held by policy 1 and item 3 by policy 2, so the rows count 2 and
            // 1, split by each policy's type into the Download and Security columns.
            Held(1, "2026-12-01 09:00:00", 1, 1, "http://www.news.example/a.exe");
            Held(2, "2026-12-01 10:00:00", 2, 1, "http://cdn.video.example/b.zip");
            Held(3, "2026-12-01 10:00:00", 2, 2, "http://cdn.video.example/c.zip");
            var quarantine = TestHost.Controller<QuarantineController>("Dashboard", "Quarantine", "GetQuarantineStatistics", Period("12/01/2026", "12/01/2026"));

            var grid = (GridModel)((PartialViewResult)quarantine.GetQuarantineStatistics(new GridCommand(), new QuarantineData { GridType = GridType.Policies })).Model;

            Assert.Equal(2, grid.Total);
            var rows = grid.Data.Cast<QuarantineGridLine>().ToList();
            Assert.Equal(new[] { "Block downloads", "Virus scan" }, rows.Select(r => r.Name).ToArray());
            Assert.Equal(new[] { 2, 1 }, rows.Select(r => r.Quarantined).ToArray());
            Assert.Equal(new[] { 2, 0 }, rows.Select(r => r.Download).ToArray());
            Assert.Equal(new[] { 0, 1 }, rows.Select(r => r.Security).ToArray());
        }

        [Fact]
        public void ApprovingRecordsTheValidUntilDateAndDeletingRemovesTheItems()
        {
            for (int i = 1; i <= 5; i++)
            {
                // The first argument is the user, not the id; the five items get ids 1 to 5.
                Held(1, "2026-12-01 09:00:00", 1, 1, "http://www.news.example/" + i + ".exe");
            }
            var quarantine = TestHost.Controller<QuarantineController>("Dashboard", "Quarantine", "ProcessQuarantineItems", Period("12/01/2026", "12/01/2026"));

            // The approval date string is month/day/year/hour/minute and is stored as ValidUntil,
            // as the later assertion on rows[0] shows.
            quarantine.ProcessQuarantineItems(new[] { 1 }, false, "12/24/2026/18/30");
            // An unparsable date still approves item 2, but leaves ValidUntil null.
            quarantine.ProcessQuarantineItems(new[] { 2 }, false, "not a date");
            quarantine.ProcessQuarantineItems(new[] { 3 }, true, null);
            // This list is taken before the delete-all and holds only the unapproved items 4 and
            // 5.
            var held = QuarantineItems(Period("12/01/2026", "12/01/2026"), new QuarantineData(), null, ListSortDirection.Ascending);
            // Delete-all removes items 4 and 5, while approved items 1 and 2 remain in the table.
            quarantine.ProcessAllQuarantineItems(true, null);

            var rows = Database.Query("SELECT Id, Approved, ValidUntil FROM Quarantine ORDER BY Id",
                r => Tuple.Create(r.GetInt32(0), r.GetInt32(1), r.IsDBNull(2) ? (DateTime?)null : r.GetDateTime(2)));
            Assert.Equal(new[] { 4, 5 }, held.Data.Cast<QuarantineGridLine>().Select(r => r.Id).ToArray());
            Assert.Equal(new[] { 1, 2 }, rows.Select(r => r.Item1).ToArray());
            Assert.Equal(new DateTime(2026, 12, 24, 18, 30, 0), rows[0].Item3);
            Assert.Equal(1, rows[1].Item2);
            Assert.Null(rows[1].Item3);

            // From the page: its form's post deletes the checked item; a bare link deletes none.
            PageHost.Pages.NewSession();
            PageHost.Pages.Execute("INSERT OR REPLACE INTO Users (Id, Name) VALUES (901, 'LANDETRO\\carol')");
            PageHost.Pages.Execute("DELETE FROM Quarantine");
            PageHost.Pages.Execute("INSERT INTO Quarantine (Id, Time, UserId, Url) VALUES (1, @p0, 901, 'http://www.news.example/held1.exe'), (2, @p0, 901, 'http://www.news.example/held2.exe')",
                                   DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
            // A bare GET of the delete-all action must delete nothing; held2 is still on the page
            // at the end.
            PageHost.Pages.Send("GET", "/Dashboard/Quarantine/ProcessAllQuarantineItems?deleteItems=true");
            // The posted form deletes only the checked item 1.
            Assert.Equal("reloaded", PageScript.Submit("/Dashboard/Quarantine/Index", "ProcessQuarantineItems", null, "ids", "1", "deleteItems", "true"));
            string page = PageHost.Pages.Send("GET", "/Dashboard/Quarantine/Index");
            Assert.DoesNotContain("held1.exe", page);
            Assert.Contains("held2.exe", page);
        }

        [Fact]
        public void ApprovingAllReleasesEveryHeldItemUntilTheDate()
        {
            Held(1, "2026-12-01 09:00:00", 1, 1, "http://www.news.example/a.exe");
            Held(2, "2026-11-01 09:00:00", 2, 2, "http://www.news.example/b.exe");
            // No date range is given, and items held on two different days must both be approved.
            var quarantine = TestHost.Controller<QuarantineController>("Dashboard", "Quarantine", "ProcessAllQuarantineItems");

            quarantine.ProcessAllQuarantineItems(false, "01/02/2027/08/00");

            Assert.Equal(new[] { new DateTime(2027, 1, 2, 8, 0, 0), new DateTime(2027, 1, 2, 8, 0, 0) },
                         Database.Query("SELECT ValidUntil FROM Quarantine WHERE Approved = 1", r => r.GetDateTime(0)).ToArray());
        }

        // Quotas

        [Fact]
        public void QuotaItemsShowEachUsersUseOfThePoliciesLimits()
        {
            // Quotas seeds three QuotaUse rows: user 1 on Work (45 of 60) and on Media (700 of
            // 500), and user 2 on Work (30 of 60).
            Quotas();
            var quotas = TestHost.Controller<QuotasController>("Dashboard", "Quotas", "GetQuotaItems");

            var grid = QuotaItems(quotas, new QuotasData(), "User", ListSortDirection.Ascending);
            var bandwidth = QuotaItems(quotas, new QuotasData { ThresholdType = LANDETRO.WebMonitor.UI.Areas.Dashboard.Models.ThresholdType.Bandwidth }, null, ListSortDirection.Ascending);

            Assert.Equal(3, grid.Total);
            var rows = grid.Data.Cast<QuotasGridLine>().ToList();
            Assert.Equal(new[] { "LANDETRO\\alice", "LANDETRO\\alice", "LANDETRO\\bob" }, rows.Select(r => r.User).ToArray());
            var aliceWork = rows.Single(r => r.User == "LANDETRO\\alice" && r.PolicyName == "Work");
            // A ThresholdType of 1 is shown as "Time (Minutes)".
            Assert.Equal("Time (Minutes)", aliceWork.ThresholdType);
            Assert.Equal(60, aliceWork.Threshold);
            Assert.Equal(45, aliceWork.CurrentThreshold);
            // The progress is the share still left: (60 − 45) / 60 = 25 %.
            Assert.Equal(25, aliceWork.QuotaProgressStatus, 6);
            Assert.Equal(Work.ToString(), aliceWork.PolicyId);
            // The message lists the policy's categories comma-joined, together with its time
            // scale.
            Assert.Contains("News,Sports", aliceWork.QuotaStatisticsMessage);
            Assert.Contains("Day", aliceWork.QuotaStatisticsMessage);
            // Media is disabled yet still listed; its 700 of 500 used gives a progress of 0, not a
            // negative share.
            Assert.Equal(new[] { "Media" }, bandwidth.Data.Cast<QuotasGridLine>().Select(r => r.PolicyName).ToArray());
            Assert.Equal(0, bandwidth.Data.Cast<QuotasGridLine>().Single().QuotaProgressStatus);
        }

        [Fact]
        public void QuotaItemsListTheSettingsWebBrowsingPoliciesAlike()
        {
            Quotas();
            var lunch = Guid.NewGuid();
            // A web browsing policy from the other settings service must show in the same grid.
            new PolicySettingsService().AddOrUpdateWebBrowsingPolicy(new WebBrowsingPolicy
            {
                Id = lunch, Name = "Lunch", Enabled = true, Users = new PolicyUser[0], LimitPeriod = Services.Models.TimeScale.Week,
                LimitedCategories = new[] { new Services.Models.CategorySubType { Name = "Games" } }, ExcludedSites = new[] { "school.example" }
            });
            Database.Execute("INSERT INTO QuotaUse (UserId, PolicyId, ThresholdType, Threshold, Used) VALUES (2, @p0, 1, 120, 90)", lunch.ToString());

            var grid = QuotaItems(TestHost.Controller<QuotasController>("Dashboard", "Quotas", "GetQuotaItems"), new QuotasData { SearchText = "Lunch" }, null, ListSortDirection.Ascending);

            var row = grid.Data.Cast<QuotasGridLine>().Single();
            Assert.Equal(1, grid.Total);
            // 90 used of 120 leaves 30 / 120 = 25 %.
            Assert.Equal("LANDETRO\\bob:Lunch:Time (Minutes):120:90:25", string.Join(":", row.User, row.PolicyName, row.ThresholdType, row.Threshold, row.CurrentThreshold, row.QuotaProgressStatus));
            Assert.Contains("Week", row.QuotaStatisticsMessage);
            Assert.Contains("Games", row.QuotaStatisticsMessage);
            Assert.Contains("school.example", row.QuotaStatisticsMessage);
        }

        [Fact]
        public void QuotaStatisticsCountThePoliciesOfEachThresholdType()
        {
            Quotas();
            var quotas = TestHost.Controller<QuotasController>("Dashboard", "Quotas", "GetQuotaStatistics");

            // The Threshold grid counts policies by threshold type, not users: Work has two users
            // but counts once.
            var grid = (GridModel)((PartialViewResult)quotas.GetQuotaStatistics(new GridCommand(), new QuotasData { GridType = GridType.Threshold })).Model;

            Assert.Equal(2, grid.Total);
            var rows = grid.Data.Cast<QuotasGridLine>().ToList();
            Assert.Equal(new[] { "Time", "Bandwidth" }, rows.Select(r => r.Name).ToArray());
            Assert.Equal(new[] { 1, 1 }, rows.Select(r => r.Policies).ToArray());
            Assert.Equal(new[] { 1, 0 }, rows.Select(r => r.Time).ToArray());
        }

        [Fact]
        public void ResettingOneUsersQuotaZeroesOnlyThatUsersUse()
        {
            Quotas();
            var quotas = TestHost.Controller<QuotasController>("Dashboard", "Quotas", "ResetQuotaItems");

            // Only the row of user 1 on Work is named, so only its Used changes.
            quotas.ResetQuotaItems(TestHost.Bind<IEnumerable<QuotasGridLine>>(quotas, "ids", new NameValueCollection
            {
                { "ids.Index", "1" }, { "ids[1].User", "LANDETRO\\alice" }, { "ids[1].PolicyName", "Work" }
            }), false);
            // Ordered by user and then policy id (Work's id sorts before Media's): user 1/Work,
            // user 1/Media, user 2/Work, giving 0, 700, 30.
            var afterOne = Database.Query("SELECT UserId, PolicyId, Used FROM QuotaUse ORDER BY UserId, PolicyId", r => r.GetDouble(2)).ToArray();
            // A null list with the reset-all flag set zeroes every row.
            quotas.ResetQuotaItems(null, true);

            Assert.Equal(new double[] { 0, 700, 30 }, afterOne);
            Assert.Equal(0, Database.Query("SELECT SUM(Used) FROM QuotaUse", r => r.GetDouble(0)).Single());
        }

        /// <summary>
        /// The site id also serves as domain and category id, so site 1 falls under News and site 2
        /// under Streaming. Start times are a minute ago plus id seconds, so higher ids start
        /// later; a null end leaves the connection open.
        /// </summary>
        private static void Connection(long id, long killPass, long? user, string ip, string url, long site, long down, DateTime? end = null, long up = 0)
        {
            Database.Execute("INSERT INTO LiveConnections (Id, KillPass, UserId, Ip, Url, SiteId, DomainId, CategoryId, StartTime, EndTime, BytesDown, BytesUp, Throughput, Status) " +
                             "VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p5, @p5, @p6, @p7, @p8, @p9, 0, 'Downloading')",
                             id, killPass, user, ip, url, site, DateTime.Now.AddMinutes(-1).AddSeconds(id), end, down, up);
        }

        private static ServerHttpContext Snapshot(TrafficType type)
        {
            var context = new ServerHttpContext();
            RealTime("RealTimeContent", context).RealTimeContent(new RealTimeTrafficData { TrafficType = type }, 5);
            return context;
        }

        /// <summary>
        /// Calling the action directly runs no MVC action filters, so the GridActionAttribute's
        /// paging and sorting don't apply: the paging and sorting seen come from the action itself.
        /// </summary>
        private static GridModel ListItems(ServerHttpContext context, int page, int size, string sort, ListSortDirection direction)
        {
            var command = new GridCommand { Page = page, PageSize = size };
            if (sort != null)
            {
                command.SortDescriptors.Add(new SortDescriptor { Member = sort, SortDirection = direction });
            }
            return (GridModel)((PartialViewResult)RealTime("RealTimeTrafficListItems", context).RealTimeTrafficListItems(command, new RealTimeTrafficData())).Model;
        }

        /// <summary>
        /// RealTimeTrafficGrid is called before GetRealTimeItems with the same data and context;
        /// sorting by Requests descending fixes the order of names the assertions compare.
        /// </summary>
        private static List<RealTimeTrafficViewModel> Grouped(ServerHttpContext context, GridType type, GridSubIndex index, string search)
        {
            var data = new RealTimeTrafficData { GridType = type, GridSubIndex = index, SearchText = search };
            RealTime("RealTimeTrafficGrid", context).RealTimeTrafficGrid(data, null);
            var command = new GridCommand();
            command.SortDescriptors.Add(new SortDescriptor { Member = "Requests", SortDirection = ListSortDirection.Descending });
            return ((GridModel)((PartialViewResult)RealTime("GetRealTimeItems", context).GetRealTimeItems(command, data)).Model).Data.Cast<RealTimeTrafficViewModel>().ToList();
        }

        private static RealTimeTrafficController RealTime(string action, ServerHttpContext context)
        {
            return TestHost.Controller<RealTimeTrafficController>("Dashboard", "RealTimeTraffic", action, context);
        }

        private static void Held(long user, string time, long site, long policy, string url)
        {
            // The IP is built from the user id, and the site id is reused as domain and category
            // id.
            Database.Execute("INSERT INTO Quarantine (Time, UserId, Ip, Url, SiteId, DomainId, CategoryId, PolicyId) VALUES (@p0, @p1, @p2, @p3, @p4, @p4, @p4, @p5)",
                             time, user, "10.0.0." + user, url, site, policy);
        }

        private static FakeHttpContext Period(string start, string end)
        {
            // The date range is stored on the context by DateTimeHelper, and the quarantine
            // actions given this context read their period from it.
            var context = new NoStoreHttpContext();
            DateTimeHelper.SetDateRange(context, new JSDateRange { DateRangeType = "Custom", StartDate = start, EndDate = end });
            return context;
        }

        private static GridModel QuarantineItems(FakeHttpContext context, QuarantineData data, string sort, ListSortDirection direction)
        {
            var command = new GridCommand();
            if (sort != null)
            {
                command.SortDescriptors.Add(new SortDescriptor { Member = sort, SortDirection = direction });
            }
            var quarantine = TestHost.Controller<QuarantineController>("Dashboard", "Quarantine", "GetQuarantineItems", context);
            return (GridModel)((PartialViewResult)quarantine.GetQuarantineItems(command, data)).Model;
        }

        /// <summary>
        /// A time quota (60 minutes a day) and a bandwidth quota (500 MB a week); alice uses both,
        /// bob the time one.
        /// </summary>
        private static void Quotas()
        {
            // Work limits time to 60 minutes a day over News and Sports; Media is disabled and
            // limits bandwidth to 500 a week.
            var policies = new FilterRuleSettingsService();
            policies.AddOrUpdateUnifiedPolicy(new UnifiedPolicySettings
            {
                ID = Work, Name = "Work", Enabled = true, IncludedWebCategories = new[] { "News", "Sports" },
                TimeThreshold = new TimeThreshold { ThresholdValue = 60, TimeScale = TimeIntervalType.Day }
            });
            policies.AddOrUpdateUnifiedPolicy(new UnifiedPolicySettings
            {
                ID = Media, Name = "Media", Enabled = false,
                BandwidthThreshold = new BandwidthThreshold { ThresholdValue = 500, TimeScale = TimeIntervalType.Week }
            });
            // ThresholdType 1 is time and 2 is bandwidth; the assertions rely on these used and
            // limit values.
            Database.Execute("INSERT INTO QuotaUse (UserId, PolicyId, ThresholdType, Threshold, Used) VALUES (1, @p0, 1, 60, 45), (1, @p1, 2, 500, 700), (2, @p0, 1, 60, 30)",
                             Work.ToString(), Media.ToString());
        }

        private static GridModel QuotaItems(QuotasController quotas, QuotasData data, string sort, ListSortDirection direction)
        {
            var command = new GridCommand();
            if (sort != null)
            {
                command.SortDescriptors.Add(new SortDescriptor { Member = sort, SortDirection = direction });
            }
            return (GridModel)((PartialViewResult)quotas.GetQuotaItems(command, data)).Model;
        }

        private static object Property(object value, string name)
        {
            // Reflection reads the anonymous object behind JsonResult.Data; a property of any
            // other name makes GetProperty return null and GetValue throw.
            return value.GetType().GetProperty(name).GetValue(value, null);
        }
    }
}
