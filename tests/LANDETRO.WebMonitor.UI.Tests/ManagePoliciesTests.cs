/*
 * Tests the Manage area's controllers against a reset store in which proxy authentication is on,
 * posting forms as the policy editor would and reading the results back. Save binds a
 * NameValueCollection into the policy view model and calls SavePolicySettings. Edit and IdOf read
 * a stored policy back through EditPolicy and the rule service, so most policy tests are a save
 * followed by a read. Controller gives each controller a UrlHelper over the area's own routes, so
 * returned URLs come out root-relative. Errors runs MVC's model validators directly for checks
 * that need no save, and Res reads the resource strings the controllers report.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Web.Mvc;
using System.Web.Routing;
using LANDETRO.WebMonitor.UI.Areas.Manage;
using LANDETRO.WebMonitor.UI.Areas.Manage.Controllers;
using LANDETRO.WebMonitor.UI.Areas.Manage.Models;
using LANDETRO.WebMonitor.UI.Infrastructure;
using LANDETRO.WebMonitor.UI.Services;
using LANDETRO.WebMonitor.UI.Services.Dal;
using LANDETRO.WebMonitor.UI.Services.Models;
using Xunit;
using CustomFileType = LANDETRO.WebMonitor.UI.Areas.Manage.Models.CustomFileType;
using PolicySummary = LANDETRO.WebMonitor.UI.Areas.Manage.Models.PolicySummary;
using RuleType = LANDETRO.WebMonitor.UI.Models.RuleType;

namespace LANDETRO.WebMonitor.UI.Tests
{
    /// <summary>
    /// Manage area: the local policies (list, quick policy, edit and save, clone), the editor's
    /// panels, pickers, lookups and checks, the warning and tutorial flags, the custom content
    /// types and the web categorization tool.
    /// </summary>
    public class ManagePoliciesTests
    {
        public ManagePoliciesTests()
        {
            // The store and mapper are reset for every test, and xUnit runs each test on a new
            // instance, so saved policies never carry over between tests.
            TestHost.Reset();
            TestHost.InitMapper();
            // Users can be enforced: the standalone gateway authenticates its proxy users.
            SettingsStore.Set("ProxySettings", new ProxySettings { ProxyAuthenticationEnabled = true });
        }

        /// <summary>
        /// Builds the controller for one Manage action on a UrlContext. It attaches a UrlHelper
        /// over a fresh route collection holding only the Manage area's routes, for the actions
        /// that answer with URLs, such as the save redirect and the quick-policy edit link.
        /// </summary>
        private static T Controller<T>(string name, string action) where T : Controller
        {
            var controller = TestHost.Controller<T>("Manage", name, action, new UrlContext());
            var routes = new RouteCollection();
            new ManageAreaRegistration().RegisterArea(new AreaRegistrationContext("Manage", routes));
            controller.Url = new UrlHelper(controller.ControllerContext.RequestContext, routes);
            return controller;
        }

        /// <summary>A request in which URLs of the application can be made.</summary>
        private class UrlContext : FakeHttpContext
        {
            /// <summary>
            /// The request and response are held in fields, so each property returns the same
            /// instance every time.
            /// </summary>
            private readonly UrlRequest request = new UrlRequest();
            private readonly UrlResponse response = new UrlResponse();
            public override System.Web.HttpRequestBase Request { get { return request; } }
            public override System.Web.HttpResponseBase Response { get { return response; } }
        }

        private class UrlRequest : FakeHttpRequest
        {
            /// <summary>
            /// The application sits at the root, so generated paths start with "/Manage/".
            /// </summary>
            public override string ApplicationPath { get { return "/"; } }
        }

        private class UrlResponse : FakeHttpResponse
        {
            /// <summary>
            /// Returns the path unchanged, adding no segment to it.
            /// </summary>
            public override string ApplyAppPathModifier(string virtualPath) { return virtualPath; }
        }

        private static string Res(string name)
        {
            // Reads a non-public static property of the application assembly's Resources.Resources
            // type by reflection. Assertions then compare against the same text the controllers
            // use rather than a copy of it.
            return (string)typeof(MvcApplication).Assembly.GetType("Resources.Resources")
                .GetProperty(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null, null);
        }

        /// <summary>The errors MVC's validators give the model after binding it.</summary>
        private static IEnumerable<string> Errors(object model)
        {
            // Metadata is taken for the model's runtime type, so the validators of the concrete
            // panel or view model run. The context is a SavePolicySettings request, and
            // Validate(null) runs the validators with no container. The messages are copied to a
            // list, so an empty list means the model passes.
            var metadata = ModelMetadataProviders.Current.GetMetadataForType(() => model, model.GetType());
            var context = new ControllerContext(TestHost.Request("Manage", "PolicySettings", "SavePolicySettings"), new PolicySettingsController());
            return ModelValidator.GetModelValidator(metadata, context).Validate(null).Select(r => r.Message).ToList();
        }

        private static object Property(object value, string name)
        {
            // Reads one property of an anonymous object returned as JSON data.
            return value.GetType().GetProperty(name).GetValue(value, null);
        }

        /// <summary>A new policy as the edit form posts it: users, websites, a schedule and a time limit.</summary>
        private static NameValueCollection NewPolicyForm(string name)
        {
            // Guid.Empty as the Id makes this a new policy. Repeated keys, such as the two sites
            // and the two active days, bind as arrays. A bandwidth of zero and a blank expiry date
            // and time leave those panels empty, and one excepted site completes the policy.
            return new NameValueCollection
            {
                { "Id", Guid.Empty.ToString() },
                { "RuleType", "Regular" },
                { "PolicyName", name },
                { "PolicyDescription", "Office hours" },
                { "ActionPanel.Action", "Block" },
                { "ActionPanel.IsEnabledAccessRequest", "true" },
                { "UsersPanel.IncludedADUsers", "LANDETRO\\auditor" },
                { "UsersPanel.IncludedIPs", "10.0.0.7" },
                { "WebsitesPanel.IncludedSites", "*games.example" },
                { "WebsitesPanel.IncludedSites", "*chat.example" },
                { "WebsitesPanel.IncludedWebCategories", "Games" },
                { "WebsitesPanel.RepIndexRange.Start", "25" },
                { "WebsitesPanel.RepIndexRange.End", "50" },
                { "SchedulePanel.ScheduleItems[0].StartTime", "09:00" },
                { "SchedulePanel.ScheduleItems[0].EndTime", "17:30" },
                { "SchedulePanel.ScheduleItems[0].ActiveDays", "Mo" },
                { "SchedulePanel.ScheduleItems[0].ActiveDays", "Fr" },
                { "LimitByTimePanel.TimeThresholdValue", "45" },
                { "LimitByTimePanel.MeasureUnit", "Minutes" },
                { "LimitByTimePanel.TimeScale", "Day" },
                { "LimitByBandWidthPanel.BandwidthThresholdValue", "0" },
                { "ScheduleExpiryPanel.ExpireDate", "" },
                { "ScheduleExpiryPanel.ExpireTime", "" },
                { "NotifyBreacherPanel.IsConfigured", "true" },
                { "NotifyBreacherPanel.BreacherMessage", "Not during office hours." },
                { "NotifyAdministratorsPanel.IsConfigured", "false" },
                { "NotifyByHitsPanel.Hits", "0" },
                { "NotifyLogAlertPanel.IsEnabled", "false" },
                { "ActivityLoggingPanel.IsEnabled", "true" },
                { "ActivityLoggingPanel.IsFullUrlEnabled", "true" },
                { "FileTypesPanel.AvScanning", "false" },
                { "ExceptionsPanel.ExceptedSites", "*docs.games.example" }
            };
        }

        private static ActionResult Save(NameValueCollection form)
        {
            var controller = Controller<PolicySettingsController>("PolicySettings", "SavePolicySettings");
            // The form is bound under "policySettings", the name of the action's parameter. As the
            // tests below rely on, the action answers a JsonResult when it stores the policy and a
            // PartialViewResult with the form when it refuses it.
            var model = TestHost.Bind<UnifiedPolicySettingsViewModel>(controller, "policySettings", form);
            return controller.SavePolicySettings(model);
        }

        private static UnifiedPolicySettingsViewModel Edit(Guid id)
        {
            // EditPolicy reads the stored policy with this id into the editor's view model.
            // Guid.Empty gives the form for a new policy instead.
            var result = (PartialViewResult)Controller<PolicySettingsController>("PolicySettings", "EditPolicy").EditPolicy(new PolicyQuickFilter { PolicyID = id.ToString() });
            return (UnifiedPolicySettingsViewModel)result.Model;
        }

        private static Guid IdOf(string name)
        {
            // Single throws when no policy or more than one has the name, so the tests give each
            // policy a unique name.
            return new FilterRuleSettingsService().GetRulesInfo().Single(p => p.Name == name).ID;
        }

        private static void InsertDefaultPolicy()
        {
            // Uses a fixed id and the Default rule type, at position 0. The policy is serialized
            // to JSON and written straight to the table, not through the controller.
            var policy = new UnifiedPolicySettings { ID = new Guid("3a36d601-be4d-4bec-890c-64d53553f661"), Name = "Default", RuleType = Services.Models.RuleType.Default, Enabled = true };
            policy.ActivityLogging.IsEnabled = true;
            Database.Execute("INSERT INTO Policies (Id, Kind, Name, Position, Data) VALUES (@p0, 'Local', @p1, 0, @p2)",
                policy.ID.ToString(), policy.Name, Newtonsoft.Json.JsonConvert.SerializeObject(policy));
        }

        [Fact]
        public void NewPolicySavesAndReadsBackWithTheSameValues()
        {
            // A successful save answers JSON carrying the URL of the policy list to return to.
            var result = (JsonResult)Save(NewPolicyForm("Office"));

            Assert.Equal("/Manage/PolicySettings", ((JsonNetResult<string>)result.Data).Data);
            // Every posted value is read back through the editor, not from the store directly.
            var policy = Edit(IdOf("Office"));
            Assert.True(policy.PolicyEnabled);
            Assert.Equal("Office hours", policy.PolicyDescription);
            Assert.Equal(FilterAction.Block, policy.ActionPanel.Action);
            Assert.True(policy.ActionPanel.IsEnabledAccessRequest);
            Assert.Equal(new[] { "LANDETRO\\auditor" }, policy.UsersPanel.IncludedADUsers);
            Assert.Equal(new[] { "10.0.0.7" }, policy.UsersPanel.IncludedIPs);
            Assert.Equal(new[] { "*games.example", "*chat.example" }, policy.WebsitesPanel.IncludedSites);
            Assert.Equal(new[] { "Games" }, policy.WebsitesPanel.IncludedWebCategories);
            Assert.Equal(25u, policy.WebsitesPanel.RepIndexRange.Start);
            Assert.Equal(50u, policy.WebsitesPanel.RepIndexRange.End);
            var interval = policy.SchedulePanel.ScheduleItems.Single();
            // Times bind as DateTime, so only their time of day is compared: 09:00 and 17:30.
            Assert.Equal(new TimeSpan(9, 0, 0), interval.StartTime.TimeOfDay);
            Assert.Equal(new TimeSpan(17, 30, 0), interval.EndTime.TimeOfDay);
            Assert.Equal(new[] { UI.Models.DayOfWeekAbbreviations.Mo, UI.Models.DayOfWeekAbbreviations.Fr }, interval.ActiveDays);
            Assert.Equal(45, policy.LimitByTimePanel.TimeThresholdValue);
            Assert.Equal(UI.Models.ThresholdTimeInterval.Day, policy.LimitByTimePanel.TimeScale);
            // Zero bandwidth and a blank expiry in the form come back as empty panels.
            Assert.True(policy.LimitByBandWidthPanel.IsEmpty());
            Assert.True(policy.ScheduleExpiryPanel.IsEmpty());
            Assert.True(policy.NotifyBreacherPanel.IsConfigured);
            Assert.Equal("Not during office hours.", policy.NotifyBreacherPanel.BreacherMessage);
            Assert.False(policy.NotifyAdministratorsPanel.IsConfigured);
            Assert.True(policy.ActivityLoggingPanel.IsFullUrlEnabled);
            Assert.Equal(new[] { "*docs.games.example" }, policy.ExceptionsPanel.ExceptedSites);
        }

        [Fact]
        public void EditedPolicyKeepsItsPlaceAndIdAndTakesTheNewValues()
        {
            // Saved in this order, First sits above Second.
            Save(NewPolicyForm("First"));
            Save(NewPolicyForm("Second"));
            var id = IdOf("First");
            var form = NewPolicyForm("First renamed");
            // An existing Id makes the save an update. The name changes while the policy's place
            // in the list and its id stay, and 2 Hours replaces 45 Minutes.
            form["Id"] = id.ToString();
            form["LimitByTimePanel.TimeThresholdValue"] = "2";
            form["LimitByTimePanel.MeasureUnit"] = "Hours";

            Save(form);

            var rules = new FilterRuleSettingsService().GetRulesInfo().ToList();
            Assert.Equal(new[] { "First renamed", "Second" }, rules.Select(r => r.Name));
            Assert.Equal(id, rules[0].ID);
            Assert.Equal(UI.Models.SurfTimeUnits.Hours, Edit(id).LimitByTimePanel.MeasureUnit);
        }

        [Fact]
        public void EmptyNameOrMissingPanelIsRefusedWithTheFormShownAgain()
        {
            var noName = NewPolicyForm(string.Empty);
            // This form has only an Id, a name and an action, with no panel saying what the policy
            // applies to.
            var noPanel = new NameValueCollection { { "Id", Guid.Empty.ToString() }, { "PolicyName", "Nothing" }, { "ActionPanel.Action", "Block" } };

            var first = (PartialViewResult)Save(noName);
            var second = (PartialViewResult)Save(noPanel);

            // A refused save returns the edit form with the error on the offending field. A
            // missing panel is reported under the ComponentPanelModelError key instead.
            Assert.Equal("PolicySettings/EditPolicy", first.ViewName);
            Assert.Equal("The Policy Name field is required.", first.ViewData.ModelState["PolicyName"].Errors.Single().ErrorMessage);
            Assert.Equal(Res("PanelRequireMessage"), second.ViewData.ModelState["ComponentPanelModelError"].Errors.Single().ErrorMessage);
            // The same ModelStateDictionary instance is put into TempData as PrevModelState, where
            // the panel actions find it (see PanelShowsTheErrorsOfTheLastSaveAgain).
            Assert.Same(second.ViewData.ModelState, second.TempData["PrevModelState"]);
            // Neither refused form stored a policy.
            Assert.Empty(new FilterRuleSettingsService().GetRulesInfo());
        }

        [Fact]
        public void PolicyListEnablesDisablesReordersAndDeletesButNotTheDefaultPolicy()
        {
            InsertDefaultPolicy();
            Save(NewPolicyForm("A"));
            Save(NewPolicyForm("B"));
            var controller = Controller<PolicySettingsController>("PolicySettings", "Index");
            var defaultId = IdOf("Default");

            // A is disabled. The same call is made on the default policy, yet the side bar below
            // still shows the default enabled.
            controller.UpdatePolicyStatus(IdOf("A"), false);
            controller.UpdatePolicyStatus(defaultId, false);
            // The new order is B, A, Default. Deleting the default answers false and keeps it;
            // deleting B answers true.
            controller.ReorderPolicies(new List<Guid> { IdOf("B"), IdOf("A"), defaultId });
            Assert.Equal(false, controller.DeletePolicy(defaultId).Data);
            Assert.Equal(true, controller.DeletePolicy(IdOf("B")).Data);

            var sideBar = (SideBar)((PartialViewResult)controller.SideBar(null)).Model;
            // What is left: A above Default, with A off and Default on.
            Assert.Equal(new[] { "A", "Default" }, sideBar.ListOfPolicies.Select(p => p.PolicyName));
            Assert.Equal(new[] { false, true }, sideBar.ListOfPolicies.Select(p => p.IsEnabled));
            var grid = (JsonGridResult<List<PolicySummary>>)controller.GetPoliciesSummary().Data;
            // The first summary row is A, saved from NewPolicyForm. It shows two blocked sites,
            // one AD user (the IP is not counted under Users), a time limit but no bandwidth
            // limit, the breacher notified and one excepted URL.
            var summary = grid.Data.First();
            Assert.Equal(2, summary.Blocks.Websites);
            Assert.Equal(1, summary.AppliesTo.Users);
            Assert.True(summary.Thresholds.Time);
            Assert.False(summary.Thresholds.Bandwidth);
            Assert.True(summary.Notify.User);
            Assert.Equal(1, summary.Exceptions.Urls);
            // The first schedule interval joins the resource names of the active days with a
            // comma, then adds " from " and the two times, joined by " - ", in the current
            // culture's short time format.
            Assert.Equal(Res("Monday") + "," + Res("Friday") + " from " + new DateTime(1, 1, 1, 9, 0, 0).ToShortTimeString() + " - " + new DateTime(1, 1, 1, 17, 30, 0).ToShortTimeString(), summary.Schedule.FirstInterval);
            Assert.False(((PolicySettingsConfig)((ViewResult)controller.Index()).Model).IsPoliciesListEmpty);
        }

        [Fact]
        public void QuickPolicyFromALinkOpensANewBlockPolicyWithTheLinkedSiteUserAndApplication()
        {
            // The filter has an empty policy id, a site, a user and an application taken from a
            // link, and an Allow action.
            var filter = new PolicyQuickFilter { PolicyID = Guid.Empty.ToString(), URL = "https://www.games.example/play", UserName = "LANDETRO\\auditor", Application = "Venus Browser", PolicyAction = FilterAction.Allow };

            // QuickPolicyEdit returns the page holding the editor's URL with the filter as query
            // parameters. EditPolicy with the same filter fills the new form.
            var page = (PolicySettingsConfig)((ViewResult)Controller<PolicySettingsController>("PolicySettings", "QuickPolicyEdit").QuickPolicyEdit(filter)).Model;
            var form = (UnifiedPolicySettingsViewModel)((PartialViewResult)Controller<PolicySettingsController>("PolicySettings", "EditPolicy").EditPolicy(filter)).Model;

            Assert.StartsWith("/Manage/PolicySettings/EditPolicy?PolicyID=" + Guid.Empty, page.EditUrl);
            Assert.Contains("URL=https", page.EditUrl);
            // The form comes out with the deny action whatever the filter's PolicyAction says. The
            // name is built as "Block <URL> and <application> for <user>".
            Assert.Equal(FilterAction.AtionDeny, form.ActionPanel.Action);
            Assert.Equal("Block https://www.games.example/play and Venus Browser for LANDETRO\\auditor", form.PolicyName);
            Assert.Equal(new[] { "*games.example/play" }, form.WebsitesPanel.IncludedSites);
            Assert.Equal(new[] { "LANDETRO\\auditor" }, form.UsersPanel.IncludedADUsers);
            Assert.Equal(new[] { "Venus Browser" }, form.ApplicationsPanel.IncludedApplications);
        }

        [Fact]
        public void CloneOpensTheSourcePolicyUnderANewNameAndSavesAsANewEnabledPolicy()
        {
            Save(NewPolicyForm("Office"));
            var source = IdOf("Office");
            // The source is disabled before cloning, to show that the copy is still saved enabled.
            new FilterRuleSettingsService().UpdateUnifiedPolicyStatus(source, false);

            var result = (PartialViewResult)Controller<PolicySettingsController>("PolicySettings", "ClonePolicy").ClonePolicy(source);
            var clone = (UnifiedPolicySettingsViewModel)result.Model;
            // The save posts a fresh form under the clone's name, not the clone model itself.
            var form = NewPolicyForm(clone.PolicyName);
            form["PolicyDescription"] = "Copy";
            Save(form);

            // An empty Id makes the clone save as a new policy. Its name comes from the
            // PolicyCloneFor format with the source's name, and the source's sites are copied.
            Assert.Equal(Guid.Empty, clone.Id);
            Assert.Equal(string.Format(Res("PolicyCloneFor"), "Office"), clone.PolicyName);
            Assert.True(result.ViewBag.IsClonedPolicy);
            Assert.Equal(new[] { "*games.example", "*chat.example" }, clone.WebsitesPanel.IncludedSites);
            var copy = Edit(IdOf(clone.PolicyName));
            Assert.True(copy.PolicyEnabled);
            // Source and copy give two policies.
            Assert.Equal(2, new FilterRuleSettingsService().GetRulesInfo().Count());
        }

        [Fact]
        public void PanelShowsTheErrorsOfTheLastSaveAgain()
        {
            var controller = Controller<TemplatesController>("Templates", "LimitByTimePanel");
            var errors = new ModelStateDictionary();
            // Uses the same key and ModelStateDictionary type that a refused save leaves in
            // TempData.
            errors.AddModelError("LimitByTimePanel", Res("TimeThresholdWrongConfigMessage"));
            controller.TempData["PrevModelState"] = errors;
            var panel = new LimitByTimePanel { TimeThresholdValue = 90, TimeScale = UI.Models.ThresholdTimeInterval.Hour };

            // The panel view gets the stored error under the panel's key, with the posted model
            // instance as its model.
            var result = (PartialViewResult)controller.LimitByTimePanel(panel);

            Assert.Equal("LimitByTimePanel", result.ViewName);
            Assert.Same(panel, result.Model);
            Assert.Equal(Res("TimeThresholdWrongConfigMessage"), result.ViewData.ModelState["LimitByTimePanel"].Errors.Single().ErrorMessage);
        }

        [Fact]
        public void PickerListsApplicationsWebsiteAndFileCategoriesByGroup()
        {
            // Applications are inserted out of name order across two categories. Also inserted are
            // one web category group and one file type in one file category.
            Database.Execute("INSERT INTO ApplicationCategories (Name) VALUES ('Browsers'), ('Mail')");
            Database.Execute("INSERT INTO Applications (Name, CategoryId) VALUES ('Venus Browser', (SELECT Id FROM ApplicationCategories WHERE Name = 'Browsers')), ('Mail Star', (SELECT Id FROM ApplicationCategories WHERE Name = 'Mail')), ('Aurora', (SELECT Id FROM ApplicationCategories WHERE Name = 'Browsers'))");
            Database.Execute("INSERT INTO CategoryGroups (Id, Name) VALUES (1, 'Leisure')");
            Database.Execute("INSERT INTO Categories (Id, Name, GroupId) VALUES (1, 'Games', 1), (2, 'Sports', 1)");
            Database.Execute("INSERT INTO FileTypeCategories (Id, Name) VALUES (1, 'Archive')");
            Database.Execute("INSERT INTO FileTypes (Id, Name, ContentType, CategoryId) VALUES (1, 'ZIP Archive', 'application/zip', 1)");
            var controller = Controller<TemplatesController>("Templates", "MultipleSelectItemModal");

            // The modal type picks the list. Applications come with their categories as grouping
            // items, web categories and file types each come with their category, and application
            // categories come alone.
            var apps = (MultipleSelectModal)((PartialViewResult)controller.MultipleSelectItemModal(MultipleSelectModalType.ForApplication, "ApplicationsPanel")).Model;
            var webCategories = (MultipleSelectModal)((PartialViewResult)controller.MultipleSelectItemModal(MultipleSelectModalType.ForWebCat, "WebsitesPanel")).Model;
            var files = (MultipleSelectModal)((PartialViewResult)controller.MultipleSelectItemModal(MultipleSelectModalType.ForFiles, "FileTypesPanel")).Model;
            var appCategories = (MultipleSelectModal)((PartialViewResult)controller.MultipleSelectItemModal(MultipleSelectModalType.ForAppCat, "ApplicationsPanel")).Model;

            // Applications come back sorted by name.
            Assert.Equal(new[] { "Aurora", "Mail Star", "Venus Browser" }, apps.SingleItems.Select(i => i.Name));
            Assert.Equal(new[] { "Browsers", "Mail" }, apps.GroupingItems.Select(i => i.Name));
            Assert.Equal(new[] { "Games:Leisure", "Sports:Leisure" }, webCategories.SingleItems.Select(i => i.Name + ":" + i.Category));
            Assert.Equal("ZIP Archive:Archive", files.SingleItems.Select(i => i.Name + ":" + i.Category).Single());
            Assert.Equal(new[] { "Browsers", "Mail" }, appCategories.SingleItems.Select(i => i.Name));
            // The panel name passed in is kept in the ViewBag for the view.
            Assert.Equal("ApplicationsPanel", controller.ViewBag.PanelName);
        }

        [Fact]
        public void AntivirusChoiceShowsEachEngineOnAndLicensedAndKeepsTheChoice()
        {
            // One engine is turned off in the security engine settings before the modal opens.
            new SecurityEnginesSettingsService().SetState(EngineType.Kaspersky, false);

            var settings = (AvSettings)((PartialViewResult)Controller<TemplatesController>("Templates", "AvEnginesConfigModal")
                .AvEnginesConfigModal(new AvSettings { UseKaspersky = false })).Model;

            // The modal keeps the posted choice and adds each engine's state: the other engine is
            // on, and the turned-off one is off but still licensed.
            Assert.False(settings.UseKaspersky);
            Assert.True(settings.EnginesStatus[UI.Models.AutoUpdateEntity.BitDefender].IsEnabled);
            Assert.False(settings.EnginesStatus[UI.Models.AutoUpdateEntity.Kaspersky].IsEnabled);
            Assert.True(settings.EnginesStatus[UI.Models.AutoUpdateEntity.Kaspersky].IsLicensed);
        }

        [Fact]
        public void UrlCanBeAddedToAnyLocalPolicyButTheDefaultAndToRemoteDepartmentRules()
        {
            // Local policies are the default and Office; remote rules are one department rule and
            // one regular rule.
            InsertDefaultPolicy();
            Save(NewPolicyForm("Office"));
            new RemoteRulesSettingsService().AddOrUpdateUnifiedPolicy(new UnifiedPolicySettings { ID = Guid.NewGuid(), Name = "Sales", RuleType = Services.Models.RuleType.DepartmentRule });
            new RemoteRulesSettingsService().AddOrUpdateUnifiedPolicy(new UnifiedPolicySettings { ID = Guid.NewGuid(), Name = "Laptops", RuleType = Services.Models.RuleType.Regular });

            var result = (PartialViewResult)Controller<TemplatesController>("Templates", "AddToExistingPolicyModal").AddToExistingPolicyModal("games.example");
            // Item1 holds the local policies the URL can be added to and Item2 the remote ones.
            // The default local policy and the regular remote rule are left out.
            var lists = (Tuple<IEnumerable<PolicySummary>, IEnumerable<PolicySummary>>)result.Model;

            Assert.Equal("AddToExistingPolicy", result.ViewName);
            Assert.Equal(new[] { "Office" }, lists.Item1.Select(p => p.Name));
            Assert.Equal(new[] { "Sales" }, lists.Item2.Select(p => p.Name));
            // The URL to add reaches the view through the ViewBag.
            Assert.Equal("games.example", result.ViewBag.UrlToAdd);
        }

        [Fact]
        public void SystemPolicyWarningsShowUntilTurnedOffForTheirRuleType()
        {
            InsertDefaultPolicy();
            var templates = Controller<TemplatesController>("Templates", "SystemPolicyWarningModal");
            var helper = Controller<HelperController>("Helper", "SetDoNotShowForWarningModal");
            // Editing the default policy shows its warning until the flag is turned off.
            Assert.True(Edit(IdOf("Default")).ShowEditWarningModal);

            // false turns a warning off. After the two calls, the default policy's warning and the
            // blacklist flag are off, while the whitelist flag keeps its default.
            helper.SetDoNotShowForWarningModal(RuleType.Default, false);
            helper.SetDoNotShowForWarningModal(RuleType.AlwaysBlock, false);

            Assert.False(Edit(IdOf("Default")).ShowEditWarningModal);
            var flags = new GeneralSettingsService().GetWarningModalShowFlags();
            Assert.False(flags.ShowWarningForBlacklist);
            Assert.True(flags.ShowWarningForWhitelist);
            // The modal view is chosen by rule type. A regular policy has no warning modal and
            // gets null.
            Assert.Equal("DefaultWarningPolicyModal", ((PartialViewResult)templates.SystemPolicyWarningModal(Services.Models.RuleType.Default)).ViewName);
            Assert.Equal("BlacklistPolicyWarningModal", ((PartialViewResult)templates.SystemPolicyWarningModal(Services.Models.RuleType.Blacklist)).ViewName);
            Assert.Null(templates.SystemPolicyWarningModal(Services.Models.RuleType.Regular));
        }

        [Fact]
        public void TutorialsShowUntilTurnedOffAndTheListCanHideDisabledPolicies()
        {
            var helper = Controller<HelperController>("Helper", "SetDoNotShowManageTutorial");
            var policies = Controller<PolicySettingsController>("PolicySettings", "Index");
            // The list tutorial and the create warning both start out shown.
            Assert.True(((PolicySettingsConfig)((ViewResult)policies.Index()).Model).ShowListPolicyEditTutorial);
            Assert.True(Edit(Guid.Empty).ShowCreateWarningModal);

            // false turns each tutorial off, and SetHideDisabledPolicies(true) is stored for the
            // side bar.
            helper.SetDoNotShowManageTutorial(false);
            helper.SetDoNotShowCreateTutorial(false);
            helper.SetHideDisabledPolicies(true);

            Assert.False(((PolicySettingsConfig)((ViewResult)policies.Index()).Model).ShowListPolicyEditTutorial);
            Assert.False(Edit(Guid.Empty).ShowCreateWarningModal);
            Assert.True(((SideBar)((PartialViewResult)policies.SideBar(null)).Model).HideDisabledPolicies);
            // The create tutorial modal is rendered without a model.
            Assert.Null(((PartialViewResult)Controller<TemplatesController>("Templates", "PolicyCreateTutorialModal").PolicyCreateTutorialModal()).Model);
        }

        [Fact]
        public void ProxyAuthenticationOffWarningChoiceIsStored()
        {
            // The value passed in is stored as the flag as given, so true leaves the warning
            // shown.
            Controller<HelperController>("Helper", "SetDoNotShowProxyAuthOffWarning").SetDoNotShowProxyAuthOffWarning(true);

            Assert.True(new GeneralSettingsService().GetWarningModalShowFlags().ShowWarningForProxyAuthOff);
        }

        [Fact]
        public void LookupsOfferSortedNamesStartingWithTheTypedText()
        {
            // Two applications begin with the same letters in different case, and the search
            // engines are inserted out of name order.
            Database.Execute("INSERT INTO ApplicationCategories (Name) VALUES ('Browsers'), ('Mail'), ('Tools')");
            Database.Execute("INSERT INTO Applications (Name, CategoryId) VALUES ('Venus Browser', (SELECT Id FROM ApplicationCategories WHERE Name = 'Browsers')), ('Mail Star', (SELECT Id FROM ApplicationCategories WHERE Name = 'Mail')), ('venus Factory', (SELECT Id FROM ApplicationCategories WHERE Name = 'Tools'))");
            Database.Execute("INSERT INTO CategoryGroups (Id, Name) VALUES (1, 'Leisure')");
            Database.Execute("INSERT INTO Categories (Id, Name, GroupId) VALUES (1, 'Games', 1)");
            Database.Execute("INSERT INTO SearchEngines (Name) VALUES ('Yahoo'), ('Bing')");
            Save(NewPolicyForm("Office"));
            Save(NewPolicyForm("Lab"));
            var helper = Controller<HelperController>("Helper", "GetAllUsers");

            // Matching is by prefix and ignores case, so "VE" finds both applications beginning
            // with those letters and "of" finds Office. Results come back sorted.
            Assert.Equal(new[] { "Venus Browser", "venus Factory" }, Json(helper.GetApplicationsList("VE")));
            Assert.Equal(new[] { "LANDETRO\\administrator", "LANDETRO\\auditor" }, Json(helper.GetAllUsers("landetro\\a")));
            Assert.Equal(new[] { "auditor@landetro.example" }, Json(helper.GetAllEmails("au")));
            // A null or empty filter returns every entry: all groups, and all web categories,
            // including one the test did not insert.
            Assert.Equal(new[] { "LANDETRO\\Auditors" }, Json(helper.GetAllGroups(null)));
            Assert.Equal(new[] { "Games", "WebMonitor Updates" }, Json(helper.GetWebsiteCategories("")));
            Assert.Equal(new[] { "Bing", "Yahoo" }, Json(helper.GetSearchEngines()));
            // GetOtherPolicyNames leaves out the policy whose id is given.
            Assert.Equal(new[] { "Lab" }, Json(helper.GetOtherPolicyNames(IdOf("Office"))));
            Assert.Equal(new[] { "Office" }, Json(helper.GetPolicyNames("of")));
        }

        [Fact]
        public void FieldChecksAcceptOnlyNamesTheGatewayKnowsExactly()
        {
            Database.Execute("INSERT INTO ApplicationCategories (Name) VALUES ('Browsers')");
            Database.Execute("INSERT INTO Applications (Name, CategoryId) VALUES ('Venus Browser', (SELECT Id FROM ApplicationCategories WHERE Name = 'Browsers'))");
            Database.Execute("INSERT INTO CategoryGroups (Id, Name) VALUES (1, 'Leisure')");
            Database.Execute("INSERT INTO Categories (Id, Name, GroupId) VALUES (1, 'Games', 1)");
            Database.Execute("INSERT INTO FileTypeCategories (Id, Name) VALUES (1, 'Archive')");
            Database.Execute("INSERT INTO FileTypes (Id, Name, ContentType, CategoryId) VALUES (1, 'ZIP Archive', 'application/zip', 1)");
            Database.Execute("INSERT INTO CustomFileTypes (MimeTypeReported) VALUES ('application/x-game')");
            var checks = Controller<RemoteValidationController>("RemoteValidation", "WebCategoryValidator");

            // Web categories must match exactly, case included. "games" is refused while "Games"
            // and the category the test never inserted both pass.
            Assert.Equal(new object[] { true, true, false, false }, new[] { checks.WebCategoryValidator("Games"), checks.WebCategoryValidator("WebMonitor Updates"), checks.WebCategoryValidator("games"), checks.WebCategoryValidator("Unknown") }.Select(r => r.Data));
            // ApplicationValidator takes the name as its second argument, and a prefix of a known
            // name is refused.
            Assert.Equal(new object[] { true, true, false }, new[] { checks.ApplicationValidator(null, "Venus Browser"), checks.ApplicationCategoryValidator("Browsers"), checks.ApplicationValidator("Venus", null) }.Select(r => r.Data));
            // The custom check accepts only custom MIME types; the MIME type of a known file type
            // is refused.
            Assert.Equal(new object[] { true, true, true, false }, new[] { checks.FileTypeValidator("ZIP Archive"), checks.FileTypeCategoryValidator("Archive"), checks.CustomFileTypeValidator("application/x-game"), checks.CustomFileTypeValidator("application/zip") }.Select(r => r.Data));
        }

        [Fact]
        public void CustomContentTypesAreAddedListedWithADefaultDescriptionAndDeleted()
        {
            var controller = Controller<ManageCustomContentTypeController>("ManageCustomContentType", "Save");

            // An empty description is saved as the NoDescriptionAvailable resource text. The JSON
            // answer carries the validity flag and the updated list.
            var saved = controller.Save(new CustomFileType { Name = "application/x-game", MimeTypeReported = "application/x-game", Description = string.Empty }).Data;
            var listed = (IEnumerable<CustomFileType>)Property(saved, "content");
            var id = listed.Single().ID;
            // Saving with the same ID updates the entry, changing its reported MIME type and
            // description.
            controller.Save(new CustomFileType { ID = id, Name = "application/x-game", MimeTypeReported = "application/x-games", Description = "Games" });
            var modal = (CustomFileTypeModal)((PartialViewResult)controller.ManageCustomFileTypesModal()).Model;
            // The id is passed as a string, and afterwards no custom type remains.
            controller.Delete(id.ToString());

            Assert.Equal(true, Property(saved, "modelState"));
            Assert.Equal(Res("NoDescriptionAvailable"), listed.Single().Description);
            Assert.Equal("application/x-games:Games", modal.Types.Select(t => t.MimeTypeReported + ":" + t.Description).Single());
            Assert.Empty(new FileTypeSettingsService().GetCustomFileTypes());
        }

        [Fact]
        public void WebCategorizationToolGivesTheSitesCategoryAndReputationBand()
        {
            // Two sites, each with a category and a reputation index.
            Database.Execute("INSERT INTO SiteCategorization (Site, Category, ReputationIndex) VALUES ('games.example', 'Games', 72), ('bad.example', 'Malware', 5)");
            var tools = Controller<ToolsController>("Tools", "GetWebsiteCategoryAndReputationIndex");

            var known = ((JsonResult)tools.GetWebsiteCategoryAndReputationIndex("https://www.games.example/play")).Data;
            var risky = ((JsonResult)tools.GetWebsiteCategoryAndReputationIndex("bad.example")).Data;

            Assert.Equal("Games", Property(known, "Categories"));
            Assert.Equal(72, Property(known, "RepIndex"));
            // An index of 72 falls in band 2 with the benign message, while 5 falls in band 5. The
            // raw index is returned as well.
            Assert.Equal(2, Property(known, "RepIndexValue"));
            Assert.Equal(Res("WebCategorizationBenign"), Property(known, "Message"));
            Assert.Equal(5, Property(risky, "RepIndexValue"));
        }

        [Fact]
        public void PolicyValidationRefusesDuplicateNamesUnknownUsersAndBadAddressesButNotUnusedPanels()
        {
            Save(NewPolicyForm("Office"));
            // The same name in upper case counts as a duplicate, and the added group is unknown.
            // Turning on administrator notification brings the address check into play.
            var form = NewPolicyForm("OFFICE");
            form.Add("UsersPanel.IncludedADGroups", "LANDETRO\\Nobody");
            form["NotifyAdministratorsPanel.IsConfigured"] = "true";
            form.Add("NotifyAdministratorsPanel.IncludedEmails", "not an address");

            var state = ((PartialViewResult)Save(form)).ViewData.ModelState;

            Assert.Equal(Res("DuplicatePolicyNameWarning"), state["PolicyName"].Errors.Single().ErrorMessage);
            // Each error lands on its panel's field key, formatted with the bad value: the group
            // on ADGroupToAdd and the address on IncludedEmails.
            Assert.Equal(string.Format(Res("ValidationInvalidGroupUserIP"), "LANDETRO\\Nobody"), state["UsersPanel.ADGroupToAdd"].Errors.Single().ErrorMessage);
            Assert.Equal(string.Format(Res("ValidationEmailAddressInvalid"), "not an address"), state["NotifyAdministratorsPanel.IncludedEmails"].Errors.Single().ErrorMessage);
            // There are exactly three errors; the panels the form leaves unused or at their
            // defaults add none.
            Assert.Equal(3, state.Values.Sum(v => v.Errors.Count));
        }

        [Fact]
        public void StandaloneGatewayWithoutAuthenticationTakesAddressesButNoUsers()
        {
            // Turning authentication off replaces the constructor's setting for this test.
            SettingsStore.Set("ProxySettings", new ProxySettings { ProxyAuthenticationEnabled = false });
            var byAddress = NewPolicyForm("By address");
            byAddress.Remove("UsersPanel.IncludedADUsers");

            // The form with an AD user is refused with the enforce-authentication message on the
            // add-user field. The same form without the AD user is saved.
            var byUser = (PartialViewResult)Save(NewPolicyForm("By user"));
            Save(byAddress);

            Assert.Equal(Res("ValidationEnforceAuthentication"), byUser.ViewData.ModelState["UsersPanel.ADUserToAdd"].Errors.Single().ErrorMessage);
            Assert.Equal(new[] { "By address" }, new FilterRuleSettingsService().GetRulesInfo().Select(p => p.Name));
        }

        [Fact]
        public void PanelRulesRefuseWhatThePolicyActionOrRuleTypeCannotDo()
        {
            // SingleOrDefault gives null when the model passes and the one message otherwise; it
            // would throw if a model broke two rules.
            Func<UnifiedPolicySettingsViewModel, string> error = model => Errors(model).SingleOrDefault();
            // Builds a policy with the given action, one site, and the notification and logging
            // panels at their defaults.
            Func<FilterAction, UnifiedPolicySettingsViewModel> policy = action => new UnifiedPolicySettingsViewModel
            {
                PolicyName = "P",
                ActionPanel = new ActionPanel { Action = action },
                WebsitesPanel = new WebsitesPanel { IncludedSites = new[] { "*a.example" } },
                NotifyBreacherPanel = new NotifyBreacherPanel(),
                NotifyAdministratorsPanel = new NotifyAdministratorsPanel(),
                NotifyLogAlertPanel = new NotifyLogAlertPanel(),
                ActivityLoggingPanel = new ActivityLoggingPanel()
            };

            // Each case breaks one rule: allow with a bandwidth limit, pass-through with logging
            // at its default, hit notification without notice, a temporary-allow rule with no
            // expiry, and no panel at all.
            var allowWithLimit = policy(FilterAction.Allow);
            allowWithLimit.LimitByBandWidthPanel = new LimitByBandWidthPanel { BandwidthThresholdValue = 5 };
            var passThroughUnrecorded = policy(FilterAction.PassThrough);
            var hitsWithoutNotice = policy(FilterAction.Block);
            hitsWithoutNotice.NotifyByHitsPanel = new NotifyByHitsPanel { Hits = 3 };
            var temporaryWithoutExpiry = policy(FilterAction.Allow);
            temporaryWithoutExpiry.RuleType = RuleType.TemporaryAllowAccess;
            var noPanel = policy(FilterAction.Block);
            noPanel.WebsitesPanel = new WebsitesPanel();

            // Block with one site and defaults passes.
            Assert.Null(error(policy(FilterAction.Block)));
            Assert.Equal(Res("AllowActionAndBandwidthNotPermitedMessage"), error(allowWithLimit));
            Assert.Equal(Res("PassThroughActionRequirementMessage"), error(passThroughUnrecorded));
            Assert.Equal(Res("HitsPanelConstraintRequireMessage"), error(hitsWithoutNotice));
            Assert.Equal(Res("ScheduleExpirePanelNeeded"), error(temporaryWithoutExpiry));
            Assert.Equal(Res("PanelRequireMessage"), error(noPanel));
        }

        [Fact]
        public void TimeLimitMustFitInItsPeriod()
        {
            Func<int, UI.Models.SurfTimeUnits, UI.Models.ThresholdTimeInterval, bool> valid = (value, unit, scale) =>
                !Errors(new LimitByTimePanel { TimeThresholdValue = value, MeasureUnit = unit, TimeScale = scale }).Any();

            // A limit may fill at most its whole period. 60 minutes per hour, 24 hours per day and
            // 43200 = 30 × 24 × 60 minutes per month pass, and one more of each fails.
            Assert.True(valid(60, UI.Models.SurfTimeUnits.Minutes, UI.Models.ThresholdTimeInterval.Hour));
            Assert.False(valid(61, UI.Models.SurfTimeUnits.Minutes, UI.Models.ThresholdTimeInterval.Hour));
            Assert.True(valid(24, UI.Models.SurfTimeUnits.Hours, UI.Models.ThresholdTimeInterval.Day));
            Assert.False(valid(25, UI.Models.SurfTimeUnits.Hours, UI.Models.ThresholdTimeInterval.Day));
            // A limit in hours per hour is refused even at 1.
            Assert.False(valid(1, UI.Models.SurfTimeUnits.Hours, UI.Models.ThresholdTimeInterval.Hour));
            Assert.True(valid(43200, UI.Models.SurfTimeUnits.Minutes, UI.Models.ThresholdTimeInterval.Month));
            Assert.False(valid(43201, UI.Models.SurfTimeUnits.Minutes, UI.Models.ThresholdTimeInterval.Month));
            // 721 hours exceeds the month's 720 = 30 × 24.
            Assert.False(valid(721, UI.Models.SurfTimeUnits.Hours, UI.Models.ThresholdTimeInterval.Month));
        }

        private static IEnumerable<string> Json(ActionResult result)
        {
            // Copies the JSON data to an array, so Assert.Equal compares the names element by
            // element.
            return ((IEnumerable<string>)((JsonResult)result).Data).ToArray();
        }
    }
}
