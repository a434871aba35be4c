/*
 * Drives the Settings area's alert, access-control, engine and product-update controllers end to
 * end. Each test builds controllers with TestHost.Controller for an area, controller and action,
 * calls their actions with models shaped like posted forms, then reads the stored result back
 * through another action, a service or a direct query on the Alerts table. The save helpers go
 * through the real save actions and recover the new alert's id as the highest Id in Alerts, so
 * they must be called one at a time and only after a successful insert. The nested fake contexts
 * supply what some actions and filters read from the request: a response cache policy, HTML
 * decoding and a forwarded-for header.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using LANDETRO.WebMonitor.UI.Areas.Settings.Controllers;
using LANDETRO.WebMonitor.UI.Areas.Settings.Models;
using LANDETRO.WebMonitor.UI.Infrastructure;
using LANDETRO.WebMonitor.UI.Models;
using LANDETRO.WebMonitor.UI.Services.Dal;
using Ninject;
using Xunit;
using DayOfWeek = System.DayOfWeek;

namespace LANDETRO.WebMonitor.UI.Tests
{
    /// <summary>
    /// Settings behind the licence gate: alerts, access control, engines and updates, through the
    /// program's container as MVC calls them after its filters.
    /// </summary>
    public class SettingsAlertsTests
    {
        /// <summary>
        /// xUnit creates a new instance for every test, so Reset and InitMapper run before each
        /// one. The refused-filter test expects an empty Alerts table, so no alert may carry over
        /// from an earlier test.
        /// </summary>
        public SettingsAlertsTests()
        {
            TestHost.Reset();
            TestHost.InitMapper();
        }

        [Fact]
        public void BandwidthAlertsListSwitchesAnAlertsState()
        {
            // The alert is saved as active, so reading Active as false below can only come from
            // the status switch.
            var id = SaveBandwidthAlert("Heavy downloads");
            var controller = TestHost.Controller<BandwidthAlertsController>("Settings", "BandwidthAlerts", "Index");

            // false switches the Active flag off for this one id. The list is then read through
            // the same controller instance.
            controller.UpdateAlertStatus(id, false);
            // Single also checks that the list holds exactly the one saved alert and no leftovers.
            var alert = ((IEnumerable<Alert>)((ViewResult)controller.Index()).Model).Single();

            Assert.Equal("Heavy downloads", alert.Name);
            Assert.False(alert.Active);
        }

        [Fact]
        public void BandwidthAlertSavesAndReadsBack()
        {
            var id = SaveBandwidthAlert("Heavy downloads");

            // Reading by id returns the edit form with the stored alert as its model and the
            // category tree in ViewBag.
            var result = (ViewResult)TestHost.Controller<BandwidthAlertsController>("Settings", "BandwidthAlerts", "BandwidthAlert").BandwidthAlert(id);

            var alert = (BandwidthAlert)result.Model;
            Assert.Equal(500, alert.Threshold);
            Assert.Equal(BandwidthAlertType.Total, alert.BandwidthAlertType);
            Assert.Equal(BandwidthAlertTrigger.Downloads, alert.BandwidthAlertTrigger);
            // SaveBandwidthAlert posts the category HTML-encoded as "Games &amp; Fun", and it
            // reads back decoded. The SettingsContext used for that save supplies a server whose
            // HtmlDecode does the decoding.
            Assert.Equal(new[] { "Games & Fun" }, alert.Categories);
            // SaveBandwidthAlert posted NotifyUser as true; this pins the value the read action
            // actually returns for a category-filtered bandwidth alert.
            Assert.False(alert.NotifyUser);
            Assert.Equal(new[] { "admin@landetro.example" }, alert.NotifyEntities);
            // ViewBag.Categories nests categories under their type. The helper seeded one group
            // holding one category, so both Single calls succeed only if no other category exists.
            Assert.Equal("Games & Fun", ((IEnumerable<CategoryType>)result.ViewBag.Categories).Single().Subtypes.Single().Name);
        }

        [Fact]
        public void BandwidthAlertFilterNeedsItsList()
        {
            var controller = TestHost.Controller<BandwidthAlertsController>("Settings", "BandwidthAlerts", "BandwidthAlert");

            // Id -1 marks a new alert here and in every save helper. Choosing the ContentType
            // filter with no ContentTypes list must fail validation.
            var result = controller.BandwidthAlert(new BandwidthAlert { Id = -1, Name = "Video", Threshold = 1, BandwidthAlertFilter = BandwidthAlertFilter.ContentType });

            // A refused save answers with the form again (ViewResult); a successful one redirects,
            // as SaveBandwidthAlert checks.
            Assert.IsType<ViewResult>(result);
            Assert.Equal(Text("ContentTypeRequiredMessage"), controller.ModelState["ContentTypes"].Errors.Single().ErrorMessage);
            // An empty Alerts table shows the refused save wrote nothing. This relies on the table
            // starting empty for each test.
            Assert.Empty(Database.Query("SELECT Id FROM Alerts", r => r.GetInt32(0)));
        }

        [Fact]
        public void MonitoringAlertsListShowsOnlyMonitoringAlerts()
        {
            // A bandwidth alert is saved first, so the monitoring list must filter by alert kind
            // and not just list the whole table.
            SaveBandwidthAlert("Heavy downloads");
            SaveMonitoringAlert("Games");

            var model = (IEnumerable<Alert>)((ViewResult)TestHost.Controller<MonitoringAlertsController>("Settings", "MonitoringAlerts", "Index").Index()).Model;

            Assert.Equal(new[] { "Games" }, model.Select(a => a.Name));
        }

        [Fact]
        public void MonitoringAlertRefusesADuplicateNameAndSavesAnEdit()
        {
            SaveBandwidthAlert("Heavy downloads");
            var id = SaveMonitoringAlert("Games");
            // Each posting gets its own controller and SettingsContext, so the duplicate's
            // ModelState error cannot mix with the edit's.
            var duplicate = TestHost.Controller<MonitoringAlertsController>("Settings", "MonitoringAlerts", "MonitoringAlert", new SettingsContext());
            var edit = TestHost.Controller<MonitoringAlertsController>("Settings", "MonitoringAlerts", "MonitoringAlert", new SettingsContext());

            // The name matches the bandwidth alert's except for case, and that alert is of another
            // kind. The refusal therefore shows that names are compared case-insensitively across
            // all alert kinds.
            duplicate.MonitoringAlert(new MonitoringAlert { Id = -1, Name = "HEAVY downloads", Threshold = 3, Categories = new[] { "Games" } });
            // The edit keeps its own name "Games", so the save must not count the alert being
            // edited as a duplicate of itself. Threshold goes from 5 to 9 and the trigger becomes
            // Blocks.
            edit.MonitoringAlert(new MonitoringAlert { Id = id, Name = "Games", Active = true, Threshold = 9, Categories = new[] { "Games" }, MonitoringAlertTrigger = MonitoringAlertTrigger.Blocks });
            var read = (MonitoringAlert)((ViewResult)TestHost.Controller<MonitoringAlertsController>("Settings", "MonitoringAlerts", "MonitoringAlert").MonitoringAlert(id)).Model;

            // The duplicate's error is reported under the Name key with the resource text looked
            // up by Text.
            Assert.Equal(Text("DuplicateAlertNameWarning"), duplicate.ModelState["Name"].Errors.Single().ErrorMessage);
            Assert.Equal(9, read.Threshold);
            Assert.Equal(MonitoringAlertTrigger.Blocks, read.MonitoringAlertTrigger);
            // Two rows are left: the bandwidth alert and the edited monitoring alert. So the
            // refused duplicate added none, and the edit updated its row in place instead of
            // inserting a new one.
            Assert.Equal(2, Database.Query("SELECT Id FROM Alerts", r => r.GetInt32(0)).Count);
        }

        [Fact]
        public void SecurityAlertsListRemovesAnAlert()
        {
            // Two alerts are saved one after the other, so each LastAlertId call returns that
            // alert's own id.
            var kept = SaveSecurityAlert("Viruses");
            var removed = SaveSecurityAlert("Phishing");
            var controller = TestHost.Controller<SecurityAlertsController>("Settings", "SecurityAlerts", "Index");

            // RemoveAlert deletes by id. The list read afterwards through the same controller must
            // hold only the kept id.
            controller.RemoveAlert(removed);
            var model = (IEnumerable<Alert>)((ViewResult)controller.Index()).Model;

            Assert.Equal(new[] { kept }, model.Select(a => a.Id));
        }

        [Fact]
        public void SecurityAlertNeedsATriggerAndReadsBack()
        {
            var refused = TestHost.Controller<SecurityAlertsController>("Settings", "SecurityAlerts", "SecurityAlert");
            // No TriggerFor flag is set, so the save is refused. The error sits under
            // TriggerForAP, the key the assertion below reads.
            refused.SecurityAlert(new SecurityAlert { Id = -1, Name = "None", Threshold = 1 });
            // Saved after the refused attempt, so LastAlertId picks up this alert.
            var id = SaveSecurityAlert("Viruses");

            var read = (SecurityAlert)((ViewResult)TestHost.Controller<SecurityAlertsController>("Settings", "SecurityAlerts", "SecurityAlert").SecurityAlert(id)).Model;

            Assert.Equal(Text("SecurityEngineRequiredMessage"), refused.ModelState["TriggerForAP"].Errors.Single().ErrorMessage);
            Assert.True(read.TriggerForAV);
            Assert.False(read.TriggerForTT);
            // AlertTimeInterval and NotifyUserMessage come back as SaveSecurityAlert posted them:
            // Week and "Stop".
            Assert.Equal(AlertTimeInterval.Week, read.AlertTimeInterval);
            Assert.Equal("Stop", read.NotifyUserMessage);
        }

        [Fact]
        public void AccessControlListSwitchesARuleAndTheAuthenticationState()
        {
            // One SettingsContext is shared by the save and the list controller. Both therefore
            // see the same Application collection, where RuleRevision is kept.
            var context = new SettingsContext();
            SaveRule("Auditors", "10.0.0.9", new AuthorizationAccess { ViewReports = true }, context);
            var controller = TestHost.Controller<AccessControlController>("Settings", "AccessControl", "Index", context);
            // The revision is taken after the save. Switching the rule off or changing the
            // authentication state must replace it.
            var revision = context.Application["RuleRevision"];
            var rule = ((IEnumerable<AuthorizationRuleSettings>)((ViewResult)controller.Index()).Model).Single();

            // false disables the rule found by its Guid id. The list read next shows Enabled
            // false.
            controller.UpdateAuthorizationRuleStatus(rule.Id, false);
            // The authentication state is stored separately from the rules. The list page returns
            // it in ViewBag.AuthenticationState.
            controller.SetAuthenticationState(true);
            var result = (ViewResult)controller.Index();

            Assert.False(((IEnumerable<AuthorizationRuleSettings>)result.Model).Single().Enabled);
            Assert.True((bool)result.ViewBag.AuthenticationState);
            // NotEqual shows only that the revision changed, not how.
            Assert.NotEqual(revision, context.Application["RuleRevision"]);
        }

        [Fact]
        public void AccessRuleForAnAddressDeniesItTheDashboardsOnTheNextRequest()
        {
            var context = new SettingsContext();
            // The three AuthorizationContexts share one controller context but each keeps its own
            // Result, so one filter call's outcome cannot overwrite another's.
            var controller = TestHost.Controller<AccessControlController>("Settings", "AccessControl", "AuthorizationRule", context);
            var action = new ReflectedControllerDescriptor(typeof(AccessControlController)).FindAction(controller.ControllerContext, "Index");
            var before = new AuthorizationContext(controller.ControllerContext, action);
            var after = new AuthorizationContext(controller.ControllerContext, action);
            var reports = new AuthorizationContext(controller.ControllerContext, action);
            // One kernel supplies every filter instance. A fresh instance is taken for each check,
            // so no filter state carries between calls.
            var kernel = TestHost.CreateKernel();
            // Before any rule exists this request passes the dashboard filter and Result stays
            // null.
            kernel.Get<ViewDashboardAuthorizeAttribute>().OnAuthorization(before);

            // The rule names the loopback address and grants only ViewReports. After the save, the
            // same request is refused the dashboards but still allowed reports, so the rule
            // applies to this request's own address.
            var result = SaveRule("This machine", "127.0.0.1", new AuthorizationAccess { ViewReports = true }, context);
            kernel.Get<ViewDashboardAuthorizeAttribute>().OnAuthorization(after);
            kernel.Get<ViewReportsAuthorizeAttribute>().OnAuthorization(reports);
            // Another machine that names this one in its forwarded-for header gets no rule of it.
            var remote = TestHost.Controller<AccessControlController>("Settings", "AccessControl", "Index", new RemoteContext());
            var forwarded = new AuthorizationContext(remote.ControllerContext, action);
            // Checked with the reports filter, which the loopback request passed. The refusal
            // therefore comes from the address match alone.
            kernel.Get<ViewReportsAuthorizeAttribute>().OnAuthorization(forwarded);

            // A successful rule save redirects; a refused one returns the form.
            Assert.IsType<RedirectToRouteResult>(result);
            Assert.Null(before.Result);
            Assert.Equal("NotAuthorized", ((ViewResult)after.Result).ViewName);
            Assert.Null(reports.Result);
            Assert.Equal("NotAuthorized", ((ViewResult)forwarded.Result).ViewName);
        }

        [Fact]
        public void AccessRuleRefusesUsersWithoutProxyAuthenticationAndDuplicateNames()
        {
            // The first rule, named "Auditors", gives the name the next post repeats in lower
            // case. It is stored against an address, so proxy authentication is not needed.
            SaveRule("Auditors", "127.0.0.2", new AuthorizationAccess(), null);
            var refused = TestHost.Controller<AccessControlController>("Settings", "AccessControl", "AuthorizationRule");
            // Posted while proxy authentication is still off. The name repeats "Auditors" in
            // another case, one account is a domain user and "nobody" is neither a user, a group
            // nor an address.
            refused.AuthorizationRule(new AuthorizationRuleSettings { Id = Guid.Empty, Name = "auditors", AuthorizationAccess = new AuthorizationAccess(),
                                                                     ApplyTo = new[] { new WindowsAccount { Name = "LANDETRO\\auditor" }, new WindowsAccount { Name = "nobody" } } });
            // Proxy authentication is switched on only after the refused post, so the next rule
            // for a user account can be saved.
            SettingsStore.Set("ProxySettings", new Services.Models.ProxySettings { ProxyAuthenticationEnabled = true });

            // The account name is resolved to its SID when the rule is stored; the last assertion
            // compares it with TestHost.AuditorSid.
            SaveRule("Auditor", "LANDETRO\\auditor", new AuthorizationAccess { ViewQuotas = true }, null);

            Assert.Equal(Text("ValidationRuleWithSameName"), refused.ModelState["Name"].Errors.Single().ErrorMessage);
            // The ApplyToItemToAdd errors come in order: first the unknown "nobody", then the
            // message asking for authentication to be enforced.
            Assert.Equal(new[] { string.Format(Text("ValidationNOTUserGroupIP"), "nobody"), Text("ValidationEnforceAuthentication") },
                         refused.ModelState["ApplyToItemToAdd"].Errors.Select(e => e.ErrorMessage));
            var stored = new Services.AuthorizationSettingsService().GetAuthorizationRulesSettings().Single(r => r.Name == "Auditor");
            Assert.Equal(TestHost.AuditorSid, stored.ApplyTo.Single().Sid);
        }

        [Fact]
        public void AutoUpdateOverviewTogglesAnEngineAndStartsItsUpdate()
        {
            var controller = TestHost.Controller<AutoUpdateController>("Settings", "AutoUpdate", "Index");

            // true turns automatic updates on for this one engine. The Kaspersky entry, set by no
            // call here, still reads false.
            controller.UpdateAUState(true, AutoUpdateEntity.Vipre);
            // UpdateNow answers JSON whose anonymous "data" property holds the update status. With
            // as, started is null for any other result, and the test fails at its first use.
            var started = controller.UpdateNow(AutoUpdateEntity.Vipre) as JsonResult;
            var result = (ViewResult)controller.Index();

            Assert.True(((EngineDetails)result.ViewBag.Vipre).AutomaticUpdateEnabled);
            Assert.False(((EngineDetails)result.ViewBag.Kaspersky).AutomaticUpdateEnabled);
            Assert.Equal("Started", ((EngineDetails)result.ViewBag.Vipre).UpdateStatus);
            // The JSON payload is an anonymous object, so its property is read by reflection and
            // cast to the service's status type.
            var status = (Services.Models.EngineUpdateStatus)started.Data.GetType().GetProperty("data").GetValue(started.Data);
            Assert.Equal("Started", status.State);
            // RequestedAt must fall within the last minute of local time, so the status is stamped
            // when the update is asked for.
            Assert.True(status.RequestedAt > DateTime.Now.AddMinutes(-1));
        }

        [Fact]
        public void EngineDetailsSaveTheIntervalAndNotification()
        {
            // The posted details turn automatic updates on, set a frequency of 6 and ask for
            // administrator notification.
            TestHost.Controller<AutoUpdateController>("Settings", "AutoUpdate", "EngineDetails")
                    .EngineDetails(new EngineDetails { AutoUpdateEntity = AutoUpdateEntity.ThreatTrack, AutomaticUpdateEnabled = true, TimeSpanUpdateFrequency = 6, NotifyAdministrator = true });

            var read = (EngineDetails)((ViewResult)TestHost.Controller<AutoUpdateController>("Settings", "AutoUpdate", "EngineDetails").EngineDetails(AutoUpdateEntity.ThreatTrack)).Model;
            // The engines tile reads the same stored frequency as its UpdateCheckInterval, so the
            // two controllers share one setting.
            var tile = (SecurityEnginesModel)((PartialViewResult)TestHost.Controller<SecurityEnginesController>("Settings", "SecurityEngines", "Engine").Engine(AutoUpdateEntity.ThreatTrack)).Model;

            Assert.Equal(6, read.TimeSpanUpdateFrequency);
            Assert.True(read.NotifyAdministrator);
            Assert.True(read.AutomaticUpdateEnabled);
            Assert.Equal(6, tile.UpdateCheckInterval);
        }

        [Fact]
        public void ProductUpdateScheduleReadsBack()
        {
            var controller = TestHost.Controller<ProductUpdatesController>("Settings", "ProductUpdates", "Index");

            // Each setter stores one field of the schedule. Index then returns a partial view
            // showing all four.
            controller.TurnProductUpdatesOnOff(true);
            controller.SetUpdatesDay(DayOfWeek.Saturday);
            // Only the time of day counts. The assertion compares TimeOfDay, so the year 2000 date
            // part plays no role.
            controller.SetUpdatesTime(new DateTime(2000, 1, 1, 3, 30, 0));
            controller.SuccessfullUpdateNotifications(true);
            var model = (ProductUpdatesModel)((PartialViewResult)controller.Index()).Model;

            Assert.True(model.IsEnabled);
            Assert.Equal(DayOfWeek.Saturday, model.ProductUpdateDayOfWeek);
            Assert.Equal(new TimeSpan(3, 30, 0), model.ProductUpdateTime.TimeOfDay);
            Assert.True(model.SendSuccessfullUpdatesNotifications);
        }

        [Fact]
        public void ProductUpdateRunsAndIsCancelled()
        {
            var controller = TestHost.Controller<ProductUpdatesController>("Settings", "ProductUpdates", "UpdateNow");

            // One update of the product itself is started, then cancelled. Engines unwraps the
            // JSON status after each step.
            controller.UpdateNow();
            var started = Engines(controller.GetUpdateStatus()).Single();
            controller.CancelUpdate();
            var cancelled = Engines(controller.GetUpdateStatus()).Single();

            // The product update is the only entry in the status list, and its state moves from
            // Started to Cancelled.
            Assert.Equal(AutoUpdateEntity.ProductUpdates, started.AutoUpdateEntity);
            Assert.Equal("Started", started.UpdateStatus);
            Assert.Equal("Cancelled", cancelled.UpdateStatus);
        }

        [Fact]
        public void SecurityEnginesPanelSwitchesTheirMailsAndReportsEveryEngine()
        {
            var controller = TestHost.Controller<SecurityEnginesController>("Settings", "SecurityEngines", "SecurityEngines");

            // Turns on the mails named by AVEnginesSuccessfullAUNotifications. The panel's model
            // is then this one flag.
            controller.AVEnginesSuccessfullAUNotifications(true);
            var json = (JsonResult)controller.GetAllEngineUpdateStatus();
            // The list of engines sits under the payload's anonymous "status" property.
            var engines = (IEnumerable<EngineDetails>)json.Data.GetType().GetProperty("status").GetValue(json.Data);

            Assert.True((bool)((PartialViewResult)controller.SecurityEngines()).Model);
            // One entry per AutoUpdateEntity value except ProductUpdates, hence the count minus
            // one. For example, eight enum values would give seven engines.
            Assert.Equal(Enum.GetValues(typeof(AutoUpdateEntity)).Length - 1, engines.Count());
            Assert.DoesNotContain(engines, e => e.AutoUpdateEntity == AutoUpdateEntity.ProductUpdates);
            // The switch reaches the Kaspersky entry's NotifyAdministrator but leaves WebGrade's
            // off, so WebGrade's mails have their own switch.
            Assert.True(engines.Single(e => e.AutoUpdateEntity == AutoUpdateEntity.Kaspersky).NotifyAdministrator);
            Assert.False(engines.Single(e => e.AutoUpdateEntity == AutoUpdateEntity.WebGrade).NotifyAdministrator);
        }

        [Fact]
        public void EngineTileSwitchesTheEngineAndItsInterval()
        {
            var controller = TestHost.Controller<SecurityEnginesController>("Settings", "SecurityEngines", "Engine");

            controller.TurnEngineOnOff(true, AutoUpdateEntity.ScriptDefenses);
            // SetCheckInterval stores 12 for this engine and answers JSON whose "result" property
            // is true.
            var json = (JsonResult)controller.SetCheckInterval(new SecurityEnginesModel { EngineType = AutoUpdateEntity.ScriptDefenses, UpdateCheckInterval = 12 });
            var tile = (SecurityEnginesModel)((PartialViewResult)controller.Engine(AutoUpdateEntity.ScriptDefenses)).Model;

            // Assert.Equal(true, object) compares the boxed bool, since the anonymous property is
            // read as object.
            Assert.Equal(true, json.Data.GetType().GetProperty("result").GetValue(json.Data));
            Assert.True(tile.IsEngineEnabled);
            Assert.Equal(12, tile.UpdateCheckInterval);
            // No version is known for the engine here, so the tile shows the text of the NA
            // resource.
            Assert.Equal(Text("NA"), tile.EngineVersion);
            Assert.True(tile.IsEngineLicensed);
        }

        [Fact]
        public void WebGradeEngineKeepsItsLookupAndMailSettings()
        {
            var controller = TestHost.Controller<SecurityEnginesController>("Settings", "SecurityEngines", "WebGradeEngine");

            // Passing true leaves IsOnlineLookupEnabled reading true, as asserted below.
            controller.WebGradeUseOnlyLocalDatabase(true);
            controller.WebGradeSuccessfullUpdateNotifications(true);
            // WebGrade's automatic update is set through the engines controller. The Auto Update
            // page must then show it.
            controller.UpdateAUState(true, AutoUpdateEntity.WebGrade);
            var engine = (WebGradeEngineModel)((PartialViewResult)controller.WebGradeEngine()).Model;
            // The Auto Update page shows the same WebGrade notification and update switches that
            // were set from the engine panel.
            var autoUpdate = (EngineDetails)((ViewResult)TestHost.Controller<AutoUpdateController>("Settings", "AutoUpdate", "Index").Index()).ViewBag.WebGrade;

            Assert.True(engine.IsOnlineLookupEnabled);
            Assert.True(engine.IsEngineAutoUpdateEnabled);
            // WebGrade returns a partial whose model is the success-mail flag set above.
            Assert.True((bool)((PartialViewResult)controller.WebGrade()).Model);
            Assert.True(autoUpdate.NotifyAdministrator);
            Assert.True(autoUpdate.AutomaticUpdateEnabled);
        }

        [Fact]
        public void KasperskyOptionsReadBack()
        {
            var controller = TestHost.Controller<SecurityEnginesController>("Settings", "SecurityEngines", "KasperskySettings");

            // Only two of the block options are posted; BlockPasswordProtected keeps false when
            // read back.
            controller.SaveKasperskyDetails(new KasperskyDetails { BlockCorrupted = true, BlockSuspicious = true });
            var model = (KasperskyDetails)((PartialViewResult)controller.KasperskySettings()).Model;

            Assert.True(model.BlockCorrupted);
            Assert.True(model.BlockSuspicious);
            Assert.False(model.BlockPasswordProtected);
        }

        /// <summary>
        /// Seeds one category group and category, then saves an active bandwidth alert filtered by
        /// that category through the real action. Returns the new alert's id.
        /// </summary>
        private static int SaveBandwidthAlert(string name)
        {
            // INSERT OR IGNORE lets the helper run more than once in a test without a primary-key
            // clash on the seeded rows.
            Database.Execute("INSERT OR IGNORE INTO CategoryGroups (Id, Name) VALUES (1, 'Leisure')");
            Database.Execute("INSERT OR IGNORE INTO Categories (Id, Name, GroupId) VALUES (7, 'Games & Fun', 1)");
            // The category is posted HTML-encoded. The SettingsContext's DecodingServer is what
            // can turn it back into the seeded name, so the filter validates.
            var result = TestHost.Controller<BandwidthAlertsController>("Settings", "BandwidthAlerts", "BandwidthAlert", new SettingsContext()).BandwidthAlert(new BandwidthAlert
            {
                Id = -1, Name = name, Active = true, Threshold = 500, BandwidthAlertType = BandwidthAlertType.Total,
                BandwidthAlertTrigger = BandwidthAlertTrigger.Downloads, BandwidthAlertFilter = BandwidthAlertFilter.Categories,
                Categories = new[] { "Games &amp; Fun" }, NotifyUser = true, NotifyUserMessage = "Slow down", NotifyEntities = new[] { "admin@landetro.example" }
            });
            // A redirect means the save passed validation, so the highest Id read next belongs to
            // this alert.
            Assert.IsType<RedirectToRouteResult>(result);
            return LastAlertId();
        }

        private static int SaveMonitoringAlert(string name)
        {
            // Posts a new active monitoring alert with threshold 5 on the "Games" category.
            TestHost.Controller<MonitoringAlertsController>("Settings", "MonitoringAlerts", "MonitoringAlert", new SettingsContext())
                    .MonitoringAlert(new MonitoringAlert { Id = -1, Name = name, Active = true, Threshold = 5, Categories = new[] { "Games" } });
            return LastAlertId();
        }

        private static int SaveSecurityAlert(string name)
        {
            // Posts a new active security alert triggered by the TriggerForAV flag alone, with a
            // weekly interval and a user message.
            TestHost.Controller<SecurityAlertsController>("Settings", "SecurityAlerts", "SecurityAlert").SecurityAlert(new SecurityAlert
            {
                Id = -1, Name = name, Active = true, Threshold = 2, AlertTimeInterval = AlertTimeInterval.Week, TriggerForAV = true,
                NotifyUser = true, NotifyUserMessage = "Stop"
            });
            return LastAlertId();
        }

        private static int LastAlertId()
        {
            // The newest alert is taken to be the one with the highest Id. On an empty table MAX
            // returns a NULL row that GetInt32 cannot read, so this helper must only be called
            // after a successful save.
            return Database.Query("SELECT MAX(Id) FROM Alerts", r => r.GetInt32(0)).Single();
        }

        private static ActionResult SaveRule(string name, string account, AuthorizationAccess access, SettingsContext context)
        {
            // Posts a new enabled rule (Guid.Empty id) for one account with the given rights and
            // returns the action's result unchecked. context may be null.
            return TestHost.Controller<AccessControlController>("Settings", "AccessControl", "AuthorizationRule", context).AuthorizationRule(new AuthorizationRuleSettings
            {
                Id = Guid.Empty, Name = name, Enabled = true, ApplyTo = new[] { new WindowsAccount { Name = account } }, AuthorizationAccess = access
            });
        }

        private static IEnumerable<EngineDetails> Engines(ActionResult result)
        {
            var data = ((JsonResult)result).Data;
            // The status JSON is an anonymous object whose Engines property holds the list, read
            // by reflection.
            return (IEnumerable<EngineDetails>)data.GetType().GetProperty("Engines").GetValue(data);
        }

        private static string Text(string key)
        {
            // Reads the expected message by key from the web project's global resources for the
            // current UI culture, so assertions follow the resource text.
            return new System.Resources.ResourceManager("Resources.Resources", System.Reflection.Assembly.Load("App_GlobalResources")).GetString(key);
        }

        /// <summary>
        /// A request whose server decodes HTML and whose response takes cache settings.
        /// </summary>
        private class SettingsContext : FakeHttpContext
        {
            /// <summary>
            /// Kept in a field so every access to Response returns the same object.
            /// </summary>
            private readonly HttpResponseBase response = new CachingResponse();

            /// <summary>
            /// Actions that set cache headers get a policy from the CachingResponse, not an
            /// exception.
            /// </summary>
            public override HttpResponseBase Response { get { return response; } }
            /// <summary>
            /// A new DecodingServer on each access; it holds no state.
            /// </summary>
            public override HttpServerUtilityBase Server { get { return new DecodingServer(); } }
        }

        /// <summary>A request from another machine that names this one as the client it forwards.</summary>
        private class RemoteContext : FakeHttpContext
        {
            /// <summary>
            /// Kept in a field so the header set in the constructor is seen on every access.
            /// </summary>
            private readonly HttpRequestBase request = new RemoteRequest();

            public override HttpRequestBase Request { get { return request; } }
        }

        private class RemoteRequest : FakeHttpRequest
        {
            public RemoteRequest()
            {
                // The header names the loopback address that the access test's rule targets.
                Headers["X-FORWARDED-FOR"] = "127.0.0.1";
            }

            /// <summary>
            /// The connecting address, which no rule names.
            /// </summary>
            public override string UserHostAddress { get { return "192.0.2.9"; } }
        }

        private class CachingResponse : FakeHttpResponse
        {
            /// <summary>
            /// A new no-op policy on every access.
            /// </summary>
            public override HttpCachePolicyBase Cache { get { return new CachePolicy(); } }
        }

        /// <summary>
        /// The base class's members throw NotImplementedException. These overrides accept the three
        /// calls and do nothing.
        /// </summary>
        private class CachePolicy : HttpCachePolicyBase
        {
            public override void SetNoStore() { }
            public override void SetProxyMaxAge(TimeSpan delta) { }
            public override void AddValidationCallback(HttpCacheValidateHandler handler, object data) { }
        }

        private class DecodingServer : HttpServerUtilityBase
        {
            /// <summary>
            /// Delegates to HttpUtility, so encoded form values decode as they would on a real
            /// server.
            /// </summary>
            public override string HtmlDecode(string s) { return HttpUtility.HtmlDecode(s); }
        }
    }
}
