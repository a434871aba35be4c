/*
 * Tests that drive NotificationController actions directly through TestHost, with no web request,
 * seeding the Notifications table through Insert and reading results back with Database.Query.
 * xUnit builds a new instance for each test, so the constructor resets the host before every one.
 * Controller, Grid and Confirm wrap the action calls and unwrap the model each result carries.
 * Text reads the expected messages from the App_GlobalResources assembly, so the assertions follow
 * the resource wording and not a copy of it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Web.Mvc;
using LANDETRO.WebMonitor.UI.Areas.NotificationCenter.Controllers;
using LANDETRO.WebMonitor.UI.Areas.NotificationCenter.Models;
using LANDETRO.WebMonitor.UI.Infrastructure;
using LANDETRO.WebMonitor.UI.Services.Dal;
using Ninject;
using Telerik.Web.Mvc;
using Xunit;
using NotificationType = LANDETRO.WebMonitor.UI.Models.NotificationType;

namespace LANDETRO.WebMonitor.UI.Tests
{
    /// <summary>
    /// The notification centre: browsing by filter, search text, period and page; approving
    /// temporary-access requests into temporary allowances; deleting and denying.
    /// </summary>
    public class NotificationCenterTests
    {
        /// <summary>
        /// The Type text stored for access requests; it matches the name of
        /// NotificationType.TemporaryAllowRequest.
        /// </summary>
        private const string Request = "TemporaryAllowRequest";

        public NotificationCenterTests()
        {
            // Runs before every test, because xUnit creates a fresh instance for each one.
            TestHost.Reset();
            TestHost.InitMapper();
        }

        [Fact]
        public void BrowsingCountsAndPagesTheNotificationsOfTheFilterSearchTextAndPeriod()
        {
            // Worked case: the filter and the search "ACCESS" keep the rows at minutes 2, 3 and 4.
            // "Printer jam" lacks the text and the row eight days old falls outside the period.
            // Sorted by Message, the digits come before "L", so page 2 of size 2 holds only the
            // auditor row.
            Insert(DateTime.Today.AddMinutes(1), "Warning", "Disk almost full on proxy");
            Insert(DateTime.Today.AddMinutes(2), Request, "LANDETRO\\auditor asks for access to b.example", "LANDETRO\\auditor", "b.example");
            Insert(DateTime.Today.AddMinutes(3), Request, "10.0.0.7 asks for access to a.example", "10.0.0.7", "a.example");
            Insert(DateTime.Today.AddMinutes(4), Request, "10.0.0.8 asks for access to c.example", "10.0.0.8", "c.example");
            Insert(DateTime.Today.AddMinutes(5), Request, "Printer jam", "10.0.0.9", "d.example");
            Insert(DateTime.Today.AddDays(-8), Request, "10.0.0.1 asks for access to old.example", "10.0.0.1", "old.example");
            // One context is shared by every call below: GetNotificationItems gets only the grid
            // command, so the filter and search it applies reach it through this context.
            var context = new CachingHttpContext();
            Grid(context, new NotificationData());

            var grid = Grid(context, new NotificationData { Filter = new[] { NotificationType.TemporaryAllowRequest }, SearchText = "ACCESS" });
            var command = new GridCommand { Page = 2, PageSize = 2 };
            command.SortDescriptors.Add(new SortDescriptor { Member = "Message", SortDirection = ListSortDirection.Ascending });
            var page = (GridModel)((PartialViewResult)TestHost.Controller<NotificationController>("NotificationCenter", "Notification", "GetNotificationItems", context).GetNotificationItems(command)).Model;

            // The warning counts 0 although it exists, because the counts are taken under the
            // search text too.
            Assert.Equal(0, grid.FilterTypeCounts[NotificationType.Warning]);
            Assert.Equal(3, grid.FilterTypeCounts[NotificationType.TemporaryAllowRequest]);
            Assert.Equal(3, page.Total);
            var rows = page.Data.Cast<Notification>().ToList();
            Assert.Equal("LANDETRO\\auditor asks for access to b.example", rows.Single().Message);
            Assert.Equal(NotificationType.TemporaryAllowRequest, rows.Single().Type);
        }

        [Fact]
        public void ApprovingRequestsStoresTemporaryAllowancesUntilTheDate()
        {
            // One request of each user form, one user the directory lacks, and one notification
            // that is not a request.
            long user = Insert(DateTime.Now, Request, "auditor asks", "LANDETRO\\auditor", "b.example");
            long ip4 = Insert(DateTime.Now, Request, "ip asks", "10.0.0.7", "a.example");
            long ip6 = Insert(DateTime.Now, Request, "ip6 asks", "fe80::1", "c.example");
            long stranger = Insert(DateTime.Now, Request, "stranger asks", "LANDETRO\\nobody", "d.example");
            long warning = Insert(DateTime.Now, "Warning", "not a request", "10.0.0.9", "e.example");
            var controller = Controller("Approve");

            // The date text is month first with a 24-hour time, as Approve parses it.
            var first = (JsonResult)controller.Approve(new[] { user, ip4, ip6, stranger, warning }, "12/31/2030 18:30");
            // Approving the same request again with a later date must change nothing: the table
            // below still holds one row per request, each with the 2030 date.
            Controller("Approve").Approve(new[] { user }, "01/31/2031 18:30");

            // JsonResult.Data is an anonymous object, so its invalidIDs property is read through
            // reflection.
            var invalid = (IEnumerable<Tuple<long, string>>)first.Data.GetType().GetProperty("invalidIDs").GetValue(first.Data, null);
            // Only the unknown user is reported, with its name; the warning is skipped without
            // being listed.
            Assert.Equal(new[] { Tuple.Create(stranger, "LANDETRO\\nobody") }, invalid);
            // UserType follows the form of each value, and EndTime is stored as ISO text.
            Assert.Equal(new[]
                {
                    "Username|LANDETRO\\auditor|b.example|2030-12-31T18:30:00",
                    "Ip4|10.0.0.7|a.example|2030-12-31T18:30:00",
                    "Ip6|fe80::1|c.example|2030-12-31T18:30:00"
                },
                Database.Query("SELECT UserType, UserValue, Site, EndTime FROM TemporaryWhitelist ORDER BY Id", r => r.GetString(0) + "|" + r.GetString(1) + "|" + r.GetString(2) + "|" + r.GetString(3)));
            Assert.Equal(new[] { user, ip4, ip6 }, Database.Query("SELECT Id FROM Notifications WHERE IsApproved = 1 ORDER BY Id", r => r.GetInt64(0)));
        }

        [Fact]
        public void ApprovingRefusesAPastDateAndViewersWithoutTheSettingsRight()
        {
            long request = Insert(DateTime.Now, Request, "ip asks", "10.0.0.7", "a.example");
            // Gives the test user the dashboards right only, without the settings right that the
            // gate on Approve asks for.
            FrameTests.StoreRule(new Services.Models.AuthorizationAccess { ViewDashboards = true }, TestHost.AdminSid);
            var controller = Controller("Approve");
            var method = typeof(NotificationController).GetMethod("Approve");
            var gate = (ViewSettingsAuthorizeAttribute)method.GetCustomAttributes(typeof(ViewSettingsAuthorizeAttribute), true).Single();
            // The attribute instance is not built by the container, so its dependencies are
            // injected here before it runs.
            TestHost.CreateKernel().Inject(gate);
            var authorization = new AuthorizationContext(controller.ControllerContext,
                new ReflectedActionDescriptor(method, "Approve", new ReflectedControllerDescriptor(typeof(NotificationController))));

            // Approve is called directly, past the gate, so the past-date check is tested on its
            // own.
            var past = (JsonResult)controller.Approve(new[] { request }, DateTime.Now.AddMinutes(-1).ToString("MM/dd/yyyy HH:mm", CultureInfo.InvariantCulture));
            // Runs the gate as MVC would run it before the action; a refusal is left in
            // authorization.Result.
            gate.OnAuthorization(authorization);

            // The expected text is the ToString form of the anonymous object that Approve returns.
            Assert.Equal("{ success = False, message = " + Text("PastDateWarning") + " }", past.Data.ToString());
            Assert.Empty(Database.Query("SELECT Id FROM TemporaryWhitelist", r => r.GetInt64(0)));
            Assert.Equal("NotAuthorized", ((ViewResult)authorization.Result).ViewName);
        }

        [Fact]
        public void ConfirmDialogTellsWhatCannotBeApprovedOrDeleted()
        {
            long approved = Insert(DateTime.Now, Request, "ip asks", "10.0.0.7", "a.example", "Reason: training");
            long pending = Insert(DateTime.Now, Request, "ip asks", "10.0.0.8", "b.example", "Reason: project");
            long warning = Insert(DateTime.Now, "Warning", "Disk almost full");
            // An approved request is set up by writing the flag directly, not through Approve.
            Database.Execute("UPDATE Notifications SET IsApproved = 1 WHERE Id = @p0", approved);

            var pendingDialog = Confirm(NotificationAction.Approve, pending);
            var approvedDialog = Confirm(NotificationAction.Approve, approved);
            var warningDialog = Confirm(NotificationAction.Approve, warning);
            // No notification has this id.
            var missingDialog = Confirm(NotificationAction.Delete, 999);

            Assert.True(pendingDialog.IsValid);
            Assert.Equal("Reason: project", pendingDialog.DetailsContent);
            // For Approve, a notification that is not a request counts as missing, as the next
            // assertions show.
            Assert.Equal(new[] { false, false, false }, new[] { approvedDialog.IsValid, warningDialog.IsValid, missingDialog.IsValid });
            Assert.Equal(Text("AccessRequestAlreadyApproved"), approvedDialog.MessageContent);
            Assert.Equal(Text("NotificationNotExists"), warningDialog.MessageContent);
            Assert.Equal(Text("NotificationNotExists"), missingDialog.MessageContent);
        }

        [Fact]
        public void DeleteInvalidConfirmListsTheUsersOfTheInvalidRequestsOnce()
        {
            long stranger = Insert(DateTime.Now, Request, "stranger asks", "LANDETRO\\nobody", "d.example");

            // The duplicate name must appear once; the rest keep their first-seen order, joined by
            // <br>.
            var dialog = Confirm(NotificationAction.DeleteInvalid, stranger, "LANDETRO\\nobody", "LANDETRO\\ghost", "LANDETRO\\nobody");

            Assert.True(dialog.IsValid);
            Assert.Equal(string.Format(Text("DeleteInvalidRequestsMessage"), "LANDETRO\\nobody<br>LANDETRO\\ghost"), dialog.MessageContent);
        }

        [Fact]
        public void DeletingRemovesExactlyTheChosenNotifications()
        {
            long warning = Insert(DateTime.Now, "Warning", "Disk almost full");
            long kept = Insert(DateTime.Now, Request, "ip asks", "10.0.0.7", "a.example");
            long denied = Insert(DateTime.Now, Request, "ip asks", "10.0.0.8", "b.example");

            Controller("Delete").Delete(new[] { warning, denied });

            Assert.Equal(new[] { kept }, Database.Query("SELECT Id FROM Notifications", r => r.GetInt64(0)));
            // Deleting a request must not create an allowance.
            Assert.Empty(Database.Query("SELECT Id FROM TemporaryWhitelist", r => r.GetInt64(0)));
        }

        private static string Text(string key)
        {
            return new System.Resources.ResourceManager("Resources.Resources", System.Reflection.Assembly.Load("App_GlobalResources")).GetString(key);
        }

        private static long Insert(DateTime time, string type, string message, string user = null, string site = null, string details = null)
        {
            // The time is written as invariant ISO text without an offset, the form the EndTime
            // values also take above.
            Database.Execute("INSERT INTO Notifications (DateTime, Type, Message, Details, UserName, Site) VALUES (@p0, @p1, @p2, @p3, @p4, @p5)",
                time.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture), type, message, details, user, site);
            // MAX(Id) picks the row just inserted, as long as nothing else inserts in between.
            return Database.Query("SELECT MAX(Id) FROM Notifications", r => r.GetInt64(0)).Single();
        }

        private static NotificationController Controller(string action)
        {
            return TestHost.Controller<NotificationController>("NotificationCenter", "Notification", action);
        }

        private static NotificationData Grid(FakeHttpContext context, NotificationData data)
        {
            // The two nulls are the arguments the tests leave unset; only the filter data is
            // passed.
            var result = (PartialViewResult)TestHost.Controller<NotificationController>("NotificationCenter", "Notification", "NotificationGrid", context).NotificationGrid(null, data, null);
            return (NotificationData)result.Model;
        }

        private static ConfirmDialog Confirm(NotificationAction action, long id, params string[] invalidUsers)
        {
            // Wraps the single id in an array, as the action takes a list of ids.
            var result = (PartialViewResult)Controller("ConfirmDialog").ConfirmDialog(new NotificationActionData { NotificationAction = action, ID = new[] { id }, InvalidUsers = invalidUsers });
            return (ConfirmDialog)result.Model;
        }
    }
}
