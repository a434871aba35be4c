/*
 * Exercises the Settings area's policy pages by posting models straight to controller actions.
 * Results are read back from the GET actions' models and ViewBag, from PolicySettingsService, or
 * by SQL against the tables. A refused post is checked through the model-state error at a named
 * key, compared with messages that Text reads from the application's resources. Most requests take
 * a fresh controller, because ModelState lives on the instance and would otherwise carry one
 * post's errors into the next. AddCategories and AddFileTypes seed the lookups that the category
 * and file-type pages list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using LANDETRO.WebMonitor.UI.Areas.Settings.Controllers;
using LANDETRO.WebMonitor.UI.Areas.Settings.Models;
using LANDETRO.WebMonitor.UI.Services;
using LANDETRO.WebMonitor.UI.Services.Dal;
using LANDETRO.WebMonitor.UI.Services.PolicySettings;
using Xunit;
using PolicyActionType = LANDETRO.WebMonitor.UI.Models.PolicyActionType;
using PolicyUserType = LANDETRO.WebMonitor.UI.Services.Models.PolicyUserType;
using ServiceModels = LANDETRO.WebMonitor.UI.Services.Models;

namespace LANDETRO.WebMonitor.UI.Tests
{
    /// <summary>
    /// Settings policies behind the licence gate: internet, download, security and remote-filtering
    /// policies, the allowed, blocked and temporary lists, and web categorization.
    /// </summary>
    public class SettingsPoliciesTests
    {
        /// <summary>
        /// An account the directory knows as a user.
        /// </summary>
        private const string Auditor = "LANDETRO\\auditor";
        /// <summary>
        /// A group. Pages that take only users refuse it, and GetPolicyUserType classifies it as
        /// Group.
        /// </summary>
        private const string Auditors = "LANDETRO\\Auditors";

        public SettingsPoliciesTests()
        {
            TestHost.Reset();
            // Known users can only be enforced with proxy authentication on the standalone edition.
            SettingsStore.Set("ProxySettings", new ServiceModels.ProxySettings { ProxyAuthenticationEnabled = true });
        }

        [Fact]
        public void AddressAddedToTheAllowedListShowsOnBothVersionsOfThePage()
        {
            // The newer page's post must redirect on success, and what it saved must read back the
            // same on the older page.
            var post = Controller<AlwaysAllowedController>("AlwaysAllowed", "Index")
                .Index(new WhitelistViewModel { Users = new[] { Auditor }, Ips = new[] { "10.0.0.7", "fe80::1" }, Sites = new[] { "example.com" } });

            var newer = (WhitelistViewModel)((ViewResult)Controller<AlwaysAllowedController>("AlwaysAllowed", "Index").Index()).Model;
            var older = (WhitelistViewModel)((ViewResult)Controller<WhitelistController>("Whitelist", "Index").Index()).Model;
            Assert.IsType<RedirectToRouteResult>(post);
            Assert.Equal(new[] { "10.0.0.7", "fe80::1" }, newer.Ips.ToArray());
            Assert.Equal(new[] { "10.0.0.7", "fe80::1" }, older.Ips.ToArray());
            Assert.Equal(new[] { Auditor }, older.Users.ToArray());
            Assert.Equal(new[] { "example.com" }, older.Sites.ToArray());
            // Leaves out rows with no UserType, so only the user and the two addresses are
            // expected, in the order they were saved.
            Assert.Equal(new[] { "Username", "Ip4", "Ip6" }, Database.Query("SELECT UserType FROM PolicyListEntries WHERE UserType IS NOT NULL ORDER BY rowid", r => r.GetString(0)).ToArray());
        }

        [Fact]
        public void OlderAllowedPageSavesRangesTheNewerPageShowsAndRefusesGroups()
        {
            var controller = Controller<WhitelistController>("Whitelist", "Index");
            // The older page takes users only, so a group is refused with the user message.
            var refused = (ViewResult)controller.Index(new WhitelistViewModel { Users = new[] { Auditors } });
            // A fresh controller, so the refused post's model state does not reach this save.
            Controller<WhitelistController>("Whitelist", "Index").Index(new WhitelistViewModel { Ips = new[] { "10.0.0.0/24" }, Sites = new[] { "a.example" } });

            var newer = (WhitelistViewModel)((ViewResult)Controller<AlwaysAllowedController>("AlwaysAllowed", "Index").Index()).Model;
            Assert.Equal("'LANDETRO\\Auditors' is not a valid user.", refused.ViewData.ModelState["Users"].Errors.Single().ErrorMessage);
            Assert.Equal(new[] { "10.0.0.0/24" }, newer.Ips.ToArray());
        }

        [Fact]
        public void BlockedListSavedOnTheNewerPageShowsOnTheOlderAndRefusesABadAddress()
        {
            // A three-part address is refused, and this page's message says "IP address".
            var refused = (ViewResult)Controller<AlwaysBlockedController>("AlwaysBlocked", "Index").Index(new BlacklistViewModel { Ips = new[] { "10.0.0" } });
            var post = Controller<AlwaysBlockedController>("AlwaysBlocked", "Index")
                .Index(new BlacklistViewModel { Users = new[] { Auditor }, Ips = new[] { "10.0.0.0/24" }, Sites = new[] { "bad.example" } });

            var older = (BlacklistViewModel)((ViewResult)Controller<BlacklistController>("Blacklist", "Index").Index()).Model;
            var newer = (BlacklistViewModel)((ViewResult)Controller<AlwaysBlockedController>("AlwaysBlocked", "Index").Index()).Model;
            Assert.Equal("'10.0.0' is not a valid IP address.", refused.ViewData.ModelState["Ips"].Errors.Single().ErrorMessage);
            Assert.IsType<RedirectToRouteResult>(post);
            Assert.Equal(new[] { Auditor }, older.Users.ToArray());
            Assert.Equal(new[] { "10.0.0.0/24" }, newer.Ips.ToArray());
            Assert.Equal(new[] { "bad.example" }, newer.Sites.ToArray());
        }

        [Fact]
        public void BlacklistRefusesUnknownUsersAndKeepsUsersAddressesAndSites()
        {
            var refused = (ViewResult)Controller<BlacklistController>("Blacklist", "Index")
                .Index(new BlacklistViewModel { Users = new[] { "LANDETRO\\nobody" }, Ips = new[] { "300.1.1.1" } });
            // A dash range must be kept exactly as typed.
            Controller<BlacklistController>("Blacklist", "Index")
                .Index(new BlacklistViewModel { Users = new[] { Auditor }, Ips = new[] { "192.168.1.1-192.168.1.9" }, Sites = new[] { "bad.example" } });

            var model = (BlacklistViewModel)((ViewResult)Controller<BlacklistController>("Blacklist", "Index").Index()).Model;
            Assert.Equal("'LANDETRO\\nobody' is not a valid user.", refused.ViewData.ModelState["Users"].Errors.Single().ErrorMessage);
            // The older page's message for a bad address ends in "IP." rather than "IP address.".
            Assert.Equal("'300.1.1.1' is not a valid IP.", refused.ViewData.ModelState["Ips"].Errors.Single().ErrorMessage);
            Assert.Equal(new[] { Auditor }, model.Users.ToArray());
            Assert.Equal(new[] { "192.168.1.1-192.168.1.9" }, model.Ips.ToArray());
            Assert.Equal(new[] { "bad.example" }, model.Sites.ToArray());
        }

        [Fact]
        public void AlwaysBlockedListAsItsPageSavesItReadsBackOnTheBlacklistPage()
        {
            // The always-blocked page saves users as Windows and every address as IpAddress.
            new PolicySettingsService().SetBlacklistPolicy(new ServiceModels.BlacklistPolicy
            {
                Sites = new[] { "blocked.example" },
                Users = new[]
                {
                    new ServiceModels.PolicyUser { Type = PolicyUserType.Windows, Value = Auditor },
                    new ServiceModels.PolicyUser { Type = PolicyUserType.IpAddress, Value = "172.16.0.0/12" }
                }
            });

            // The page must sort the stored entries by kind: the Windows entry into Users and the
            // address range into Ips.
            var stored = new PolicySettingsService().GetBlacklistPolicy();
            var model = (BlacklistViewModel)((ViewResult)Controller<BlacklistController>("Blacklist", "Index").Index()).Model;
            Assert.Equal(new[] { Auditor }, stored.Users.Where(u => u.Type == PolicyUserType.Windows).Select(u => u.Value).ToArray());
            Assert.Equal(new[] { Auditor }, model.Users.ToArray());
            Assert.Equal(new[] { "172.16.0.0/12" }, model.Ips.ToArray());
        }

        [Fact]
        public void PolicyEntriesAreClassifiedAsAddressesRangesUsersAndGroups()
        {
            var network = new NetworkService();

            // The second argument is true for the address cases and false for the account cases.
            // The account name's case must not matter.
            Assert.Equal(PolicyUserType.Username, network.GetPolicyUserType("landetro\\AUDITOR", false));
            Assert.Equal(PolicyUserType.Group, network.GetPolicyUserType(Auditors, false));
            Assert.Equal(PolicyUserType.Ip4, network.GetPolicyUserType("10.1.2.3", true));
            Assert.Equal(PolicyUserType.Ip6, network.GetPolicyUserType("2001:db8::5", true));
            // A dash range counts only when both ends belong to one family and the first is not
            // above the second. CIDR notation also counts as a range.
            Assert.Equal(PolicyUserType.IpRange, network.GetPolicyUserType("10.1.2.3-10.1.2.30", true));
            Assert.Equal(PolicyUserType.IpRange, network.GetPolicyUserType("2001:db8::/32", true));
            Assert.Equal(PolicyUserType.Invalid, network.GetPolicyUserType("10.1.2.30-10.1.2.3", true));
            Assert.Equal(PolicyUserType.Invalid, network.GetPolicyUserType("10.1.2.3-2001:db8::5", true));
            // A prefix of 33 is longer than an IPv4 address's 32 bits, so it is invalid. Three
            // parts are not an address.
            Assert.Equal(PolicyUserType.Invalid, network.GetPolicyUserType("10.0.0.0/33", true));
            Assert.Equal(PolicyUserType.Invalid, network.GetPolicyUserType("10.1.2", true));
            // An account the directory does not know is Invalid, not Username.
            Assert.Equal(PolicyUserType.Invalid, network.GetPolicyUserType("LANDETRO\\nobody", false));
        }

        [Fact]
        public void DownloadPolicyListReordersSwitchesAndRemoves()
        {
            var first = SaveDownloadPolicy("First", Auditor);
            var second = SaveDownloadPolicy("Second", "10.0.0.1");
            var controller = Controller<DownloadPoliciesController>("DownloadPolicies", "Index");

            // Passes the ids in their new order along with their positions, which moves the second
            // policy to the top.
            controller.SaveDCPoliciesOrder(new[] { second, first }, new[] { 0, 1 });
            // Switched off before the list is read, so the list must show it off and the first
            // policy still on.
            controller.UpdateDCPolicyStatus(second, false);
            var listed = ((IEnumerable<Policy>)((ViewResult)controller.Index()).Model).ToList();
            controller.RemoveDCPolicy(first);

            Assert.Equal(new[] { "Second", "First" }, listed.Select(p => p.PolicyName).ToArray());
            Assert.Equal(new[] { false, true }, listed.Select(p => p.PolicyEnabled).ToArray());
            // The list's description is the user or address the policy applies to.
            Assert.Equal("10.0.0.1", listed[0].PolicyDescription);
            Assert.Equal(new[] { "Second" }, ((IEnumerable<Policy>)((ViewResult)controller.Index()).Model).Select(p => p.PolicyName).ToArray());
        }

        [Fact]
        public void DownloadPolicySavesItsFileTypeActionsAndRefusesADuplicateName()
        {
            AddFileTypes();
            // Guid.Empty asks for a new policy, whose model lists every seeded file type.
            var fresh = (DownloadPolicy)((ViewResult)Controller<DownloadPoliciesController>("DownloadPolicies", "DownloadPolicy").DownloadPolicy(Guid.Empty)).Model;
            fresh.PolicyName = "Executables";
            fresh.ApplyPolicyTo = new[] { Auditors };
            // Posts only the exe entry, so pdf gets no action from the post and must read back as
            // Block.
            fresh.EntityPolicyList = fresh.EntityPolicyList.Where(t => t.Name == "exe").ToList();
            fresh.EntityPolicyList[0].PolicyAction = PolicyActionType.BlockAndQuarantine;
            Controller<DownloadPoliciesController>("DownloadPolicies", "DownloadPolicy").DownloadPolicy(fresh);
            // The only download policy is the one just saved, which gives its id.
            var id = new PolicySettingsService().GetPolicies(PolicySettingType.DownloadPolicies).Single().ID;

            var edit = (ViewResult)Controller<DownloadPoliciesController>("DownloadPolicies", "DownloadPolicy").DownloadPolicy(id);
            // This name differs from the saved one only in case, and must still be refused as a
            // duplicate.
            var duplicate = (ViewResult)Controller<DownloadPoliciesController>("DownloadPolicies", "DownloadPolicy")
                .DownloadPolicy(new DownloadPolicy { Id = Guid.Empty, PolicyName = "executables", ApplyPolicyTo = new[] { Auditor } });

            var actions = ((IEnumerable<FileTypeCategory>)edit.ViewBag.FileCategories).SelectMany(c => c.FileTypes).ToDictionary(t => t.Name, t => t.PolicyAction);
            Assert.Equal(PolicyActionType.BlockAndQuarantine, actions["exe"]);
            Assert.Equal(PolicyActionType.Block, actions["pdf"]);
            Assert.Equal(new[] { Auditors }, ((DownloadPolicy)edit.Model).ApplyPolicyTo.ToArray());
            Assert.Equal(Text("DuplicatePolicyNameWarning"), duplicate.ViewData.ModelState["PolicyName"].Errors.Single().ErrorMessage);
        }

        [Fact]
        public void InternetPolicyOverviewListsTheFourKindsAndTheSearchSwitchesAndResetsAQuota()
        {
            var controller = Controller<InternetPoliciesController>("InternetPolicies", "Index");
            // The streaming media policy is the only one made, so it is the only one listed in its
            // ViewBag entry and the web-filtering list stays empty.
            controller.SMPolicy(new StreamingMediaPolicy { Id = Guid.Empty, PolicyName = "Media", ApplyPolicyTo = new[] { Auditor }, PolicyEnabled = true, Schedule = Common.Constants.DefaultSchedule });
            controller.UpdateSafeSearchStatus(true);
            controller.UpdateSearchTermsMonitoringStatus(true);
            // User 7 has uses against two policies. The reset names only "Quota", so only the
            // other policy's row keeps a used amount above zero.
            Database.Execute("INSERT INTO Users (Id, Name) VALUES (7, @p0)", Auditor);
            Database.Execute("INSERT INTO Policies (Id, Name) VALUES ('q', 'Quota'), ('o', 'Other')");
            Database.Execute("INSERT INTO QuotaUse (UserId, PolicyId, ThresholdType, Threshold, Used) VALUES (7, 'q', 1, 60, 10), (7, 'o', 1, 60, 20)");
            // Resets by the policy's name, not by its id.
            controller.ResetWebBrowsingPoliciesTresholds("Quota");

            var result = (ViewResult)controller.Index();

            Assert.Equal(new[] { "Media" }, ((IEnumerable<Policy>)result.ViewBag.SMPolicies).Select(p => p.PolicyName).ToArray());
            Assert.Empty((IEnumerable<Policy>)result.ViewBag.WebFilteringPolicies);
            Assert.True((bool)result.ViewBag.SafeSearchEnabled);
            Assert.True((bool)result.ViewBag.SearchTermsMonitoring);
            Assert.Equal(new[] { "o" }, Database.Query("SELECT PolicyId FROM QuotaUse WHERE Used > 0", r => r.GetString(0)).ToArray());
        }

        [Fact]
        public void SearchTermExclusionsTakeUsersAndAddressesButNotGroups()
        {
            // A group is refused for exclusions, with the resource message formatted with the
            // group's name.
            var refused = (ViewResult)Controller<InternetPoliciesController>("InternetPolicies", "SearchTermsMonitoringDetails")
                .SearchTermsMonitoringDetails(new[] { Auditors });
            Controller<InternetPoliciesController>("InternetPolicies", "SearchTermsMonitoringDetails")
                .SearchTermsMonitoringDetails(new[] { Auditor, "10.0.0.2" });

            var model = (ExcludedUsersList)((ViewResult)Controller<InternetPoliciesController>("InternetPolicies", "SearchTermsMonitoringDetails").SearchTermsMonitoringDetails()).Model;
            Assert.Equal(string.Format(Text("ValidationNOTValidUserIP"), Auditors), refused.ViewData.ModelState["ExcludedUsers"].Errors.Single().ErrorMessage);
            // The account must be stored as User and the address as IPAddress.
            Assert.Equal(new[] { PolicyUserType.User, PolicyUserType.IPAddress }, model.ExcludedUsers.Select(u => u.UserType).ToArray());
        }

        [Fact]
        public void WebFilteringPolicySavesReadsBackAndRefusesAnInactiveScheduleOrUnknownUser()
        {
            AddCategories();
            var controller = Controller<InternetPoliciesController>("InternetPolicies", "WebFilteringPolicy");
            // The new policy's model lists the seeded categories, and one of them is set to block.
            var fresh = (WebFilteringPolicy)((ViewResult)controller.WebFilteringPolicy(Guid.Empty)).Model;
            fresh.PolicyName = "Office";
            fresh.ApplyPolicyTo = new[] { Auditors, "10.0.0.0/8" };
            fresh.CategorySubTypes.Single(c => c.Name == "Gambling").CategoryTypeAction = CategoryTypeAction.Block;
            // The rule's category arrives HTML-encoded, as a page posts it. It must read back
            // decoded, which relies on the HtmlDecode of PagesContext's server.
            fresh.OverrideRules = new List<WebFilteringPolicyRule> { new WebFilteringPolicyRule { CategoryTypeAction = CategoryTypeAction.Warn, Rule = new[] { "News &amp; Media" } } };
            Assert.IsType<RedirectToRouteResult>(Controller<InternetPoliciesController>("InternetPolicies", "WebFilteringPolicy").WebFilteringPolicy(fresh));
            var id = new PolicySettingsService().GetPolicies(PolicySettingType.WebFiltering).Single().ID;

            var edit = (WebFilteringPolicy)((ViewResult)Controller<InternetPoliciesController>("InternetPolicies", "WebFilteringPolicy").WebFilteringPolicy(id)).Model;
            // An unknown account and this schedule value each raise an error under their own key,
            // so both errors come back from one refused post.
            var refused = (ViewResult)Controller<InternetPoliciesController>("InternetPolicies", "WebFilteringPolicy").WebFilteringPolicy(new WebFilteringPolicy
            {
                Id = Guid.Empty, PolicyName = "Other", ApplyPolicyTo = new[] { "LANDETRO\\nobody" }, Schedule = "0000000"
            });

            Assert.Equal(CategoryTypeAction.Block, edit.CategorySubTypes.Single(c => c.Name == "Gambling").CategoryTypeAction);
            Assert.Equal(new[] { "News & Media" }, edit.OverrideRules.Single().Rule.ToArray());
            // The reputation index must read back as 40, a value this test never sets.
            Assert.Equal(40, edit.FilterOnReputationIndex);
            Assert.Equal(Text("InvalidPolicyScheduleMessage"), refused.ViewData.ModelState["Schedule"].Errors.Single().ErrorMessage);
            Assert.Equal(string.Format(Text("ValidationInvalidGroupUserIP"), "LANDETRO\\nobody"), refused.ViewData.ModelState["UserToAdd"].Errors.Single().ErrorMessage);
        }

        [Fact]
        public void KnownUsersNeedProxyAuthenticationOnTheStandaloneEditionButTheDefaultPolicyNeedsNoUsers()
        {
            // Turns proxy authentication off for this test only, overriding the constructor's
            // setting.
            SettingsStore.Set("ProxySettings", new ServiceModels.ProxySettings { ProxyAuthenticationEnabled = false });

            // Named users are refused while proxy authentication is off. With no users at all, the
            // message asks for one instead.
            var users = (ViewResult)Controller<InternetPoliciesController>("InternetPolicies", "IMPolicy")
                .IMPolicy(new InstantMessagingPolicy { Id = Guid.Empty, PolicyName = "Chat", ApplyPolicyTo = new[] { Auditor, "10.0.0.3" } });
            var none = (ViewResult)Controller<InternetPoliciesController>("InternetPolicies", "IMPolicy")
                .IMPolicy(new InstantMessagingPolicy { Id = Guid.Empty, PolicyName = "Chat" });
            // A default policy saves without users even then.
            var byDefault = Controller<InternetPoliciesController>("InternetPolicies", "IMPolicy")
                .IMPolicy(new InstantMessagingPolicy { Id = Guid.Empty, PolicyName = "Everyone", IsDefault = true });

            Assert.Equal(Text("ValidationEnforceAuthentication"), users.ViewData.ModelState["UserToAdd"].Errors.Single().ErrorMessage);
            Assert.Equal(Text("OneUserNeeded"), none.ViewData.ModelState["UserToAdd"].Errors.Single().ErrorMessage);
            Assert.IsType<RedirectToRouteResult>(byDefault);
        }

        [Fact]
        public void WebBrowsingQuotaKeepsAllUsersAndAllCategoriesAndNeedsACategoryOrSite()
        {
            // "All Users" alone, with no category or site, must be refused.
            var refused = (ViewResult)Controller<InternetPoliciesController>("InternetPolicies", "WebBrowsingPolicy")
                .WebBrowsingPolicy(new WebBrowsingPolicyViewModel { Id = Guid.Empty, PolicyName = "Quota", ApplyPolicyTo = new[] { "All Users" } });
            // The lower-case "all users" and the resource's all-categories name are both accepted.
            Controller<InternetPoliciesController>("InternetPolicies", "WebBrowsingPolicy").WebBrowsingPolicy(new WebBrowsingPolicyViewModel
            {
                Id = Guid.Empty, PolicyName = "Quota", ApplyPolicyTo = new[] { "all users" }, TimeScale = Models.TimeScale.Week,
                Categories = new[] { new CategorySubType { Name = Text("AllCategories") } }, LimitSize = 30, LimitUnit = 1
            });
            var saved = new PolicySettingsService().GetPolicies(PolicySettingType.WebBrowsing).Single();

            var edit = (WebBrowsingPolicyViewModel)((ViewResult)Controller<InternetPoliciesController>("InternetPolicies", "WebBrowsingPolicy").WebBrowsingPolicy(saved.ID)).Model;
            Assert.Equal(Text("CategorySiteRequired"), refused.ViewData.ModelState["CategoryToAdd"].Errors.Single().ErrorMessage);
            // The policy must be saved enabled, although the model never says so.
            Assert.True(saved.Enabled);
            // All categories is stored as "any", and the page turns it back into the resource's
            // name.
            Assert.Equal("any", new PolicySettingsService().GetWebBrosingPolicy(saved.ID).LimitedCategories.Single().Name);
            // The user list must read back as "All Users", whatever case was posted.
            Assert.Equal(new[] { "All Users" }, edit.ApplyPolicyTo.ToArray());
            Assert.Equal(Text("AllCategories"), edit.Categories.Single().Name);
            Assert.Equal(Models.TimeScale.Week, edit.TimeScale);
        }

        [Fact]
        public void InstantMessagingPolicyReadsBackItsServicesAndNotifications()
        {
            Controller<InternetPoliciesController>("InternetPolicies", "IMPolicy").IMPolicy(new InstantMessagingPolicy
            {
                Id = Guid.Empty, PolicyName = "Chat", ApplyPolicyTo = new[] { Auditor }, YahooMessenger = true, TwitterApps = true,
                NotifyAdministrators = true, NotifyAdministratorsEmails = new[] { "admin@landetro.example" }, NotifyAdministratorsMessage = "IM"
            });
            var id = new PolicySettingsService().GetPolicies(PolicySettingType.InstantMessaging).Single().ID;

            var edit = (InstantMessagingPolicy)((ViewResult)Controller<InternetPoliciesController>("InternetPolicies", "IMPolicy").IMPolicy(id)).Model;

            // Saved enabled, although the post did not set PolicyEnabled. Services left unset must
            // stay off.
            Assert.True(edit.PolicyEnabled);
            Assert.True(edit.YahooMessenger && edit.TwitterApps);
            Assert.False(edit.GoogleTalk || edit.FacebookChat);
            Assert.Equal(new[] { "admin@landetro.example" }, edit.NotifyAdministratorsEmails.ToArray());
            Assert.Equal(new[] { Auditor }, edit.ApplyPolicyTo.ToArray());
        }

        [Fact]
        public void StreamingMediaPolicyReadsBackItsMediaAndSites()
        {
            Controller<InternetPoliciesController>("InternetPolicies", "SMPolicy").SMPolicy(new StreamingMediaPolicy
            {
                Id = Guid.Empty, PolicyName = "Media", ApplyPolicyTo = new[] { "10.0.0.0/16" }, Schedule = Common.Constants.DefaultSchedule,
                ITunes = true, Winamp = true, IncludedSites = new[] { "radio.example" }
            });
            var id = new PolicySettingsService().GetPolicies(PolicySettingType.StreamingMedia).Single().ID;

            var edit = (StreamingMediaPolicy)((ViewResult)Controller<InternetPoliciesController>("InternetPolicies", "SMPolicy").SMPolicy(id)).Model;

            Assert.True(edit.ITunes && edit.Winamp);
            Assert.False(edit.QuickTime);
            Assert.Equal(new[] { "radio.example" }, edit.IncludedSites.ToArray());
            // The schedule must come back as the default it was saved with.
            Assert.Equal(Common.Constants.DefaultSchedule, edit.Schedule);
        }

        [Fact]
        public void WebFilteringPolicyClonedToRemoteIsListedThereAndStaysEditable()
        {
            var policy = new WebFilteringPolicy
            {
                Id = Guid.Empty, PolicyName = "Travel", ApplyPolicyTo = new[] { Auditor }, Schedule = Common.Constants.DefaultSchedule,
                CloneToRemote = true, NotifyBreacher = true, NotifyBreacherMessage = "no"
            };
            var controller = Controller<InternetPoliciesController>("InternetPolicies", "WebFilteringPolicy");
            // Adds an entry with no errors under UserToAdd, so the model stays valid.
            controller.ModelState.Add("UserToAdd", new ModelState());
            // A policy cloned to remote redirects to the remote-filtering list rather than to its
            // own list.
            var redirect = (RedirectToRouteResult)controller.WebFilteringPolicy(policy);
            var id = new PolicySettingsService().GetPolicies(PolicySettingType.WebFiltering).Single().ID;

            // The clone must appear on the remote list with the user as its description.
            var remote = ((IEnumerable<Policy>)((ViewResult)Controller<RemoteFilteringPoliciesController>("RemoteFilteringPolicies", "Index").Index()).Model).Single();
            // Saving again with the stored id and without cloning must still succeed.
            policy.Id = id;
            policy.CloneToRemote = false;
            var again = Controller<InternetPoliciesController>("InternetPolicies", "WebFilteringPolicy").WebFilteringPolicy(policy);

            Assert.Equal("RemoteFilteringPolicies", redirect.RouteValues["controller"]);
            Assert.Equal("Travel", remote.PolicyName);
            Assert.Equal(Auditor, remote.PolicyDescription);
            Assert.IsType<RedirectToRouteResult>(again);
        }

        [Fact]
        public void RemoteFilteringPolicyRefusesAllUsersAndSavesItsCategories()
        {
            AddCategories();
            var controller = Controller<RemoteFilteringPoliciesController>("RemoteFilteringPolicies", "RemoteFilteringPolicy");
            var fresh = (RemoteFilteringPolicy)((ViewResult)controller.RemoteFilteringPolicy(Guid.Empty)).Model;
            fresh.PolicyName = "Laptops";
            // The remote page refuses "All Users" and shows the refusal in the FilteringPolicy
            // view.
            fresh.ApplyPolicyTo = new[] { "All Users" };
            var refused = (ViewResult)controller.RemoteFilteringPolicy(fresh);
            fresh.ApplyPolicyTo = new[] { Auditor };
            // Sets Quarantine on one category. Both the edit model and the grouped categories in
            // ViewBag must read it back.
            fresh.CategorySubTypes.Single(c => c.Name == "Gambling").CategoryTypeAction = CategoryTypeAction.Quarantine;
            Controller<RemoteFilteringPoliciesController>("RemoteFilteringPolicies", "RemoteFilteringPolicy").RemoteFilteringPolicy(fresh);
            var id = new PolicySettingsService().GetPolicies(PolicySettingType.RemoteFiltering).Single().ID;

            var edit = (ViewResult)Controller<RemoteFilteringPoliciesController>("RemoteFilteringPolicies", "RemoteFilteringPolicy").RemoteFilteringPolicy(id);

            Assert.Equal("FilteringPolicy", refused.ViewName);
            Assert.Equal(string.Format(Text("ValidationInvalidGroupOrUser"), "All Users"), refused.ViewData.ModelState["UserToAdd"].Errors.Single().ErrorMessage);
            Assert.Equal(CategoryTypeAction.Quarantine, ((RemoteFilteringPolicy)edit.Model).CategorySubTypes.Single(c => c.Name == "Gambling").CategoryTypeAction);
            var groups = (IEnumerable<CategoryType>)edit.ViewBag.CategoryGroups;
            Assert.Equal(CategoryTypeAction.Quarantine, groups.SelectMany(g => g.Subtypes).Single(c => c.Name == "Gambling").CategoryTypeAction);
        }

        [Fact]
        public void SecurityPoliciesPageShowsTheEngineSwitchesAndThePolicies()
        {
            var controller = Controller<SecurityPoliciesController>("SecurityPolicies", "Index");
            // Switches two engines off. An engine left alone must still read on.
            controller.UpdateBitDefenderStatus(false);
            controller.UpdateAntiPhishingStatus(false);
            // Saves a scan policy so the page lists it as its model.
            controller.VirusScanningPolicy(new VirusScanningPolicy { Id = Guid.Empty, PolicyName = "Scan", ApplyPolicyTo = new[] { Auditor } });

            var result = (ViewResult)Controller<SecurityPoliciesController>("SecurityPolicies", "Index").Index();

            Assert.False((bool)result.ViewBag.BitDefenderState);
            Assert.True((bool)result.ViewBag.VipreState);
            Assert.False((bool)result.ViewBag.AntiphishingState);
            Assert.Equal(new[] { "Scan" }, ((IEnumerable<Policy>)result.Model).Select(p => p.PolicyName).ToArray());
        }

        [Fact]
        public void EngineSwitchIsOneSettingOnTheEnginesPoliciesAndManagePages()
        {
            // Switches one engine off from the engines page and another from the policies page.
            // Each page must show both changes, because they read one setting.
            var engines = Controller<SecurityEnginesController>("SecurityEngines", "TurnEngineOnOff");
            engines.TurnEngineOnOff(false, UI.Models.AutoUpdateEntity.Kaspersky);
            Controller<SecurityPoliciesController>("SecurityPolicies", "UpdateAntiPhishingStatus").UpdateAntiPhishingStatus(false);

            var policies = (ViewResult)Controller<SecurityPoliciesController>("SecurityPolicies", "Index").Index();
            var manage = (UI.Areas.Manage.Models.AvSettings)((PartialViewResult)TestHost.Controller<UI.Areas.Manage.Controllers.TemplatesController>("Manage", "Templates", "AvEnginesConfigModal")
                .AvEnginesConfigModal(new UI.Areas.Manage.Models.AvSettings())).Model;
            // Reads an engine's tile on the engines page, which is its partial view's
            // IsEngineEnabled.
            Func<UI.Models.AutoUpdateEntity, bool> tile = type => ((SecurityEnginesModel)((PartialViewResult)engines.Engine(type)).Model).IsEngineEnabled;

            Assert.False((bool)policies.ViewBag.KasperskyState);
            Assert.False(manage.EnginesStatus[UI.Models.AutoUpdateEntity.Kaspersky].IsEnabled);
            Assert.False(tile(UI.Models.AutoUpdateEntity.AntiPhishing));
            // Engines not switched off must read on everywhere.
            Assert.True(tile(UI.Models.AutoUpdateEntity.ThreatTrack));
            Assert.True((bool)policies.ViewBag.ThreatTrackState);
            Assert.True(manage.EnginesStatus[UI.Models.AutoUpdateEntity.BitDefender].IsEnabled);
        }

        [Fact]
        public void VirusScanningPolicyNeedsAnEngineToActOnScannedTypes()
        {
            AddFileTypes();
            var policy = new VirusScanningPolicy
            {
                Id = Guid.Empty, PolicyName = "Scan", ApplyPolicyTo = new[] { Auditor },
                EntityPolicyList = new List<FileType>
                {
                    new FileType { ID = 1, Name = "exe", PolicyAction = PolicyActionType.Block, IsScanned = true, ProgressWindow = true },
                    new FileType { ID = 2, Name = "pdf", PolicyAction = PolicyActionType.Block }
                }
            };
            // A scanned type with no engine chosen is refused under EntityPolicyList.
            var refused = (ViewResult)Controller<SecurityPoliciesController>("SecurityPolicies", "VirusScanningPolicy").VirusScanningPolicy(policy);
            // Choosing an engine lets the same policy save.
            policy.UseVipre = true;
            Controller<SecurityPoliciesController>("SecurityPolicies", "VirusScanningPolicy").VirusScanningPolicy(policy);
            var id = new PolicySettingsService().GetPolicies(PolicySettingType.SecurityPolicy).Single().ID;

            var edit = (ViewResult)Controller<SecurityPoliciesController>("SecurityPolicies", "VirusScanningPolicy").VirusScanningPolicy(id);

            Assert.Equal(Text("AVActiveEngineRequired"), refused.ViewData.ModelState["EntityPolicyList"].Errors.Single().ErrorMessage);
            Assert.True(((VirusScanningPolicy)edit.Model).UseVipre);
            var exe = ((IEnumerable<FileTypeCategory>)edit.ViewBag.FileCategories).SelectMany(c => c.FileTypes).Single(t => t.Name == "exe");
            // The scanned type must keep its scan, its progress window and its action.
            Assert.True(exe.IsScanned && exe.ProgressWindow);
            Assert.Equal(PolicyActionType.Block, exe.PolicyAction);
            // An unscanned type keeps its own action.
            Assert.Equal(PolicyActionType.Block, ((IEnumerable<FileTypeCategory>)edit.ViewBag.FileCategories).SelectMany(c => c.FileTypes).Single(t => t.Name == "pdf").PolicyAction);
        }

        [Fact]
        public void KasperskyTriggersAreSavedAndReadBack()
        {
            // Sets two of the triggers, so any other trigger must read back off.
            Controller<SecurityPoliciesController>("SecurityPolicies", "KasperskySecurityDetails")
                .KasperskySecurityDetails(new KasperskySecurityDetails { IsHiddenTriggerEnabled = true, IsSuspiciousTriggerEnabled = true });

            var model = (KasperskySecurityDetails)((ViewResult)Controller<SecurityPoliciesController>("SecurityPolicies", "KasperskySecurityDetails").KasperskySecurityDetails()).Model;

            Assert.True(model.IsHiddenTriggerEnabled && model.IsSuspiciousTriggerEnabled);
            Assert.False(model.IsCorruptedTriggerEnabled);
        }

        [Fact]
        public void AntiPhishingNotificationsNeedValidAdministratorAddresses()
        {
            // Notifying administrators needs at least one address, and each address must be valid.
            // The message for a bad one names it.
            var empty = (ViewResult)Controller<SecurityPoliciesController>("SecurityPolicies", "AntiPhishingSecurityDetails")
                .AntiPhishingSecurityDetails(new SecurityNotifications { NotifyAdministrators = true });
            var invalid = (ViewResult)Controller<SecurityPoliciesController>("SecurityPolicies", "AntiPhishingSecurityDetails")
                .AntiPhishingSecurityDetails(new SecurityNotifications { NotifyAdministrators = true, NotifyAdministratorsEmails = new[] { "not-an-address" } });
            Controller<SecurityPoliciesController>("SecurityPolicies", "AntiPhishingSecurityDetails")
                .AntiPhishingSecurityDetails(new SecurityNotifications { NotifyAdministrators = true, NotifyAdministratorsEmails = new[] { "admin@landetro.example" }, NotifyAdministratorsMessage = "Phishing" });

            var model = (SecurityNotifications)((ViewResult)Controller<SecurityPoliciesController>("SecurityPolicies", "AntiPhishingSecurityDetails").AntiPhishingSecurityDetails()).Model;
            Assert.Equal(Text("ValidationEmailListEmpty"), empty.ViewData.ModelState["NotifyAdministratorsEmails"].Errors.Single().ErrorMessage);
            Assert.Equal(string.Format(Text("ValidationNOTValidEmailAddress"), "not-an-address"), invalid.ViewData.ModelState["NotifyAdministratorsEmails"].Errors.Single().ErrorMessage);
            Assert.Equal("Phishing", model.NotifyAdministratorsMessage);
        }

        [Fact]
        public void ThreatDetectionNotificationsAreStoredApartFromAntiPhishing()
        {
            // Saves through the threat-detection form only, so the anti-phishing form must still
            // read its breacher notice off.
            Controller<SecurityPoliciesController>("SecurityPolicies", "ThreatTrackSecurityDetails")
                .ThreatTrackSecurityDetails(new SecurityNotifications { NotifyBreacher = true, NotifyBreacherMessage = "Threat" });

            var threat = (SecurityNotifications)((ViewResult)Controller<SecurityPoliciesController>("SecurityPolicies", "ThreatTrackSecurityDetails").ThreatTrackSecurityDetails()).Model;
            var phishing = (SecurityNotifications)((ViewResult)Controller<SecurityPoliciesController>("SecurityPolicies", "AntiPhishingSecurityDetails").AntiPhishingSecurityDetails()).Model;

            Assert.True(threat.NotifyBreacher);
            Assert.Equal("Threat", threat.NotifyBreacherMessage);
            Assert.False(phishing.NotifyBreacher);
        }

        [Fact]
        public void TemporaryAllowancesAreStoredByKindAndShowAnApprovedRequest()
        {
            // Writes an IPv6 row straight to the table. The page must read it back with its end
            // time.
            Database.Execute("INSERT INTO TemporaryWhitelist (UserType, UserValue, Site, EndTime) VALUES (@p0, @p1, @p2, @p3)", "Ip6", "fe80::9", "approved.example", "2030-01-02T03:04:05");
            var shown = (TemporaryWhitelistViewModel)((ViewResult)Controller<TemporaryAllowedController>("TemporaryAllowed", "Index").Index()).Model;
            var until = new DateTime(2030, 5, 6, 7, 8, 0);

            // The post keeps the shown address entry and adds a user and an IPv4 entry with one
            // end time.
            Controller<TemporaryAllowedController>("TemporaryAllowed", "Index").Index(new TemporaryWhitelistViewModel
            {
                Users = new[] { new TemporaryWhitelistEntry { Name = Auditor, Site = "news.example", ValidUntil = until } },
                Ips = shown.Ips.Concat(new[] { new TemporaryWhitelistEntry { Name = "10.0.0.4", Site = "news.example", ValidUntil = until } }).ToList()
            });

            Assert.Equal("fe80::9", shown.Ips.Single().Name);
            Assert.Equal(new DateTime(2030, 1, 2, 3, 4, 5), shown.Ips.Single().ValidUntil);
            // Rows come back ordered by id with users before addresses, so the save is expected to
            // write users first. Each end time is stored to the second in ISO 8601 form.
            Assert.Equal(new[] { "Username|LANDETRO\\auditor|2030-05-06T07:08:00", "Ip6|fe80::9|2030-01-02T03:04:05", "Ip4|10.0.0.4|2030-05-06T07:08:00" },
                Database.Query("SELECT UserType, UserValue, EndTime FROM TemporaryWhitelist ORDER BY Id", r => r.GetString(0) + "|" + r.GetString(1) + "|" + r.GetString(2)).ToArray());
        }

        [Fact]
        public void OlderTemporaryPageShowsTheSameAllowancesAndRefusesGroups()
        {
            // The older page refuses a group.
            var refused = (ViewResult)Controller<TemporaryWhitelistController>("TemporaryWhitelist", "Index").Index(new TemporaryWhitelistViewModel
            {
                Users = new[] { new TemporaryWhitelistEntry { Name = Auditors, Site = "a.example", ValidUntil = DateTime.Today } }
            });
            // Saves on the newer page so the older page can be checked for the same entries.
            Controller<TemporaryAllowedController>("TemporaryAllowed", "Index").Index(new TemporaryWhitelistViewModel
            {
                Users = new[] { new TemporaryWhitelistEntry { Name = Auditor, Site = "a.example", ValidUntil = DateTime.Today } },
                Ips = new[] { new TemporaryWhitelistEntry { Name = "2001:db8::7", Site = "b.example", ValidUntil = DateTime.Today } }
            });

            var older = (TemporaryWhitelistViewModel)((ViewResult)Controller<TemporaryWhitelistController>("TemporaryWhitelist", "Index").Index()).Model;

            Assert.True(refused.ViewData.ModelState["Users"].Errors.Any());
            Assert.Equal(new[] { Auditor }, older.Users.Select(u => u.Name).ToArray());
            Assert.Equal(new[] { "2001:db8::7" }, older.Ips.Select(u => u.Name).ToArray());
        }

        [Fact]
        public void WebCategorizationLookupSwitchIsStored()
        {
            Controller<WebCategorizationController>("WebCategorization", "Index").SetWebCategorizationLookup(true);

            var model = (WebCategorizationViewModel)((ViewResult)Controller<WebCategorizationController>("WebCategorization", "Index").Index()).Model;

            Assert.True(model.OnlineLookupEnabled);
        }

        [Fact]
        public void SiteLookupTakesTheNearestCategorizedDomainAndNamesItsReputation()
        {
            AddCategories();
            // Adds a parent domain and a separate site, each with a category and a reputation
            // index.
            Database.Execute("INSERT INTO SiteCategorization (Site, Category, ReputationIndex) VALUES ('example.com', 'News & Media', 65), ('casino.example', 'Gambling', 15)");
            var controller = Controller<WebCategorizationController>("WebCategorization", "GetWebsiteCategoryAndReputationIndex");

            // The www label and the path are dropped to reach the stored parent domain, and an
            // index of 65 reads as benign.
            var known = Json(controller.GetWebsiteCategoryAndReputationIndex("https://www.example.com/page"));
            // An index of 15 reads as high risk.
            var risky = Json(controller.GetWebsiteCategoryAndReputationIndex("casino.example"));
            // A site with no match gets an empty category and 0, which reads as high risk.
            var unknown = Json(controller.GetWebsiteCategoryAndReputationIndex("nowhere.test"));

            Assert.Equal("{ category = News & Media, reputationIndex = 65, reputationLabel = " + Text("WebCategorizationBenign") + " }", known);
            Assert.Equal("{ category = Gambling, reputationIndex = 15, reputationLabel = " + Text("WebCategorizationHighRisk") + " }", risky);
            Assert.Equal("{ category = , reputationIndex = 0, reputationLabel = " + Text("WebCategorizationHighRisk") + " }", unknown);
        }

        private static string Json(ActionResult result)
        {
            // The action's data is an anonymous object, whose ToString lists its members as "{
            // name = value, ... }". This is the form the assertions compare against.
            return ((JsonResult)result).Data.ToString();
        }

        private static Guid SaveDownloadPolicy(string name, string user)
        {
            Controller<DownloadPoliciesController>("DownloadPolicies", "DownloadPolicy")
                .DownloadPolicy(new DownloadPolicy { Id = Guid.Empty, PolicyName = name, PolicyEnabled = true, ApplyPolicyTo = new[] { user } });
            // Finds the saved policy again by name to get its id.
            return new PolicySettingsService().GetPolicies(PolicySettingType.DownloadPolicies).Single(p => p.Name == name).ID;
        }

        private static void AddCategories()
        {
            // Uses fixed ids so each category joins to its group.
            Database.Execute("INSERT INTO CategoryGroups (Id, Name) VALUES (1, 'Leisure'), (2, 'Information')");
            Database.Execute("INSERT INTO Categories (Id, Name, GroupId) VALUES (2, 'Gambling', 1), (3, 'News & Media', 2)");
        }

        private static void AddFileTypes()
        {
            Database.Execute("INSERT INTO FileTypeCategories (Id, Name) VALUES (1, 'Executables'), (2, 'Documents')");
            Database.Execute("INSERT INTO FileTypes (Id, Name, Description, ContentType, CategoryId) VALUES (1, 'exe', 'Program', 'application/x-msdownload', 1), (2, 'pdf', 'PDF document', 'application/pdf', 2)");
        }

        private static string Text(string key)
        {
            // Reads a message from the application's compiled global resources, in the current UI
            // culture. A missing key gives null.
            return new System.Resources.ResourceManager("Resources.Resources", System.Reflection.Assembly.Load("App_GlobalResources")).GetString(key);
        }

        private static T Controller<T>(string controller, string action) where T : System.Web.Mvc.Controller
        {
            // Every controller here runs in the Settings area with a PagesContext request.
            return TestHost.Controller<T>("Settings", controller, action, new PagesContext());
        }

        /// <summary>
        /// A request whose response takes cache headers and whose server decodes HTML, as the
        /// policy editors use them.
        /// </summary>
        private class PagesContext : FakeHttpContext
        {
            /// <summary>
            /// Each context owns one response and one server object, so repeated reads of Response
            /// or Server return the same instance.
            /// </summary>
            private readonly HttpResponseBase response = new CachingResponse();
            private readonly HttpServerUtilityBase server = new DecodingServer();

            public override HttpResponseBase Response { get { return response; } }
            public override HttpServerUtilityBase Server { get { return server; } }

            private class CachingResponse : FakeHttpResponse
            {
                private readonly HttpCachePolicyBase cache = new CachePolicy();
                public override HttpCachePolicyBase Cache { get { return cache; } }
            }

            private class CachePolicy : HttpCachePolicyBase
            {
                /// <summary>
                /// HttpCachePolicyBase throws NotImplementedException for its members, so an action
                /// calling SetNoStore would fail without this empty override.
                /// </summary>
                public override void SetNoStore()
                {
                }
            }

            private class DecodingServer : HttpServerUtilityBase
            {
                /// <summary>
                /// HttpServerUtilityBase throws NotImplementedException here too. This override
                /// decodes entities instead, so "News &amp;amp; Media" becomes "News &amp; Media".
                /// </summary>
                public override string HtmlDecode(string s)
                {
                    return HttpUtility.HtmlDecode(s);
                }
            }
        }
    }
}
