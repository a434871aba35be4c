/*
 * Runs the settings pages for four kinds of internet policy (web filtering, web browsing limits,
 * instant messaging and streaming media), plus the safe-search and search-term-monitoring
 * switches. Index loads a summary list of each kind. For every kind there are AJAX endpoints that
 * reorder, enable or disable, and remove a policy, and they pass straight through to
 * PolicySettingsService. The editors come in GET/POST pairs. The GET treats Guid.Empty as a new
 * policy and fills in defaults; otherwise it loads the saved policy and copies it into a view
 * model. The POST validates through ModelState, copies the view model back into a Services.Models
 * type and saves it, then redirects to Index. On validation or save failure it shows the same form
 * again, with ViewBag lookups rebuilt.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web.Mvc;
using LANDETRO.WebMonitor.UI.Areas.Settings.Models;
using LANDETRO.WebMonitor.UI.Common.Extensions;
using LANDETRO.WebMonitor.UI.Common.Settings;
using LANDETRO.WebMonitor.UI.Helpers;
using LANDETRO.WebMonitor.UI.Infrastructure;
using LANDETRO.WebMonitor.UI.Services;
using LANDETRO.WebMonitor.UI.Services.Models;
using LANDETRO.WebMonitor.UI.Services.PolicySettings;
using ControllerBase = LANDETRO.WebMonitor.UI.Infrastructure.ControllerBase;
using CategorySubType = LANDETRO.WebMonitor.UI.Areas.Settings.Models.CategorySubType;
using CategoryType = LANDETRO.WebMonitor.UI.Areas.Settings.Models.CategoryType;
using InstantMessagingPolicy = LANDETRO.WebMonitor.UI.Areas.Settings.Models.InstantMessagingPolicy;
using Policy = LANDETRO.WebMonitor.UI.Areas.Settings.Models.Policy;
using StreamingMediaPolicy = LANDETRO.WebMonitor.UI.Areas.Settings.Models.StreamingMediaPolicy;
using WebFilteringPolicy = LANDETRO.WebMonitor.UI.Areas.Settings.Models.WebFilteringPolicy;
using WebFilteringPolicyRule = LANDETRO.WebMonitor.UI.Areas.Settings.Models.WebFilteringPolicyRule;

namespace LANDETRO.WebMonitor.UI.Areas.Settings.Controllers
{

    /// <summary>
    /// The authorization attribute sits on the class, so MVC applies it to every action below, the
    /// AJAX endpoints included.
    /// </summary>
    [ViewSettingsAuthorize]
    public class InternetPoliciesController : ControllerBase
    {

        #region Policy List Action Methods

        /// <summary>
        /// Builds one summary list per policy kind, all with the same Policy shape, so the view can
        /// render four tables the same way. GetPolicies runs now, but each Select projection is
        /// deferred and only runs when the view enumerates the list.
        /// </summary>
        public ActionResult Index()
        {
            // Order is kept so the view can show policies in their saved order, and the
            // drag-to-reorder endpoints below send that order back. PolicyDescription is derived
            // from ApplyPolicyTo by ComputeInternetPolicyDescription, not read from stored data.
            ViewBag.WebFilteringPolicies = PolicySettingsService.GetPolicies(PolicySettingType.WebFiltering).
                Select(wfp => new Policy
                {
                    Id = wfp.ID,
                    IsDefault = wfp.Default,
                    PolicyDescription = wfp.ApplyPolicyTo.ComputeInternetPolicyDescription(),
                    PolicyEnabled = wfp.Enabled,
                    PolicyName = wfp.Name,
                    Order = wfp.Order
                });

            ViewBag.WebBrowsingPolicies = PolicySettingsService.GetPolicies(PolicySettingType.WebBrowsing).
                Select(wbp => new Policy
                {
                    Id = wbp.ID,
                    IsDefault = wbp.Default,
                    PolicyDescription = wbp.ApplyPolicyTo.ComputeInternetPolicyDescription(),
                    PolicyEnabled = wbp.Enabled,
                    PolicyName = wbp.Name,
                    Order = wbp.Order
                });

            // Same projection as the filtering and browsing lists. Only the PolicySettingType
            // argument differs.
            ViewBag.IMPolicies = PolicySettingsService.GetPolicies(PolicySettingType.InstantMessaging).
                Select(imp => new Policy
                {
                    Id = imp.ID,
                    IsDefault = imp.Default,
                    PolicyDescription = imp.ApplyPolicyTo.ComputeInternetPolicyDescription(),
                    PolicyEnabled = imp.Enabled,
                    PolicyName = imp.Name,
                    Order = imp.Order
                });

            ViewBag.SMPolicies = PolicySettingsService.GetPolicies(PolicySettingType.StreamingMedia).
                Select(smp => new Policy
                {
                    Id = smp.ID,
                    IsDefault = smp.Default,
                    PolicyDescription = smp.ApplyPolicyTo.ComputeInternetPolicyDescription(),
                    PolicyEnabled = smp.Enabled,
                    PolicyName = smp.Name,
                    Order = smp.Order
                });

            // Both switch states are read at page load, so the toggles start at the stored values.
            // Later changes go through UpdateSafeSearchStatus and
            // UpdateSearchTermsMonitoringStatus without a page reload.
            ViewBag.SafeSearchEnabled = PolicySettingsService.GetSafeSearchState();
            ViewBag.SearchTermsMonitoring = PolicySettingsService.GetSearchTermsMonitoringState();

            return View();
        }
        #endregion

        #region Safe Search and Search Terms Monitoring enforcement

        /// <summary>
        /// Returns void, so a successful AJAX call gets an empty response body. An exception from
        /// the service is not caught here and reaches the client as an error response.
        /// </summary>
        [AjaxOnly]
        public void UpdateSafeSearchStatus(bool enabled)
        {
            PolicySettingsService.SetSafeSearchState(enabled);
        }

        [AjaxOnly]
        public void UpdateSearchTermsMonitoringStatus(bool enabled)
        {
            PolicySettingsService.SetSearchTermsMonitoringState(enabled);
        }

        /// <summary>
        /// Shows the current search-term-monitoring exclusions. Each stored entry is either a user
        /// or, whenever IsUser is false, an IP address; no third type is shown.
        /// </summary>
        [HttpGet]
        public ActionResult SearchTermsMonitoringDetails()
        {
            // The stored flag IsUser becomes the view's PolicyUserType, and the POST below maps it
            // back the same way.
            var users =
                PolicySettingsService.GetSearchTermsMonitoringExcludedUsers().Select(
                    user =>
                    new SearchTermsMonitoringExcludedUser
                    {
                        Name = user.Name,
                        UserType = user.IsUser ? PolicyUserType.User : PolicyUserType.IPAddress
                    });
            return View(new ExcludedUsersList { ExcludedUsers = users });
        }

        /// <summary>
        /// Takes the raw names the form posted, classifies each one, and replaces the exclusion
        /// list only if every entry is a user or an IP address.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult SearchTermsMonitoringDetails(IEnumerable<string> users)
        {
            // Model binding gives null when the form posts no users. Swapping in an empty sequence
            // lets an empty submission take the normal path and send an empty list to the service.
            users = users ?? Enumerable.Empty<string>();
            var excludedUsers = new List<SearchTermsMonitoringExcludedUser>();

            foreach (var user in users)
            {
                PolicyUserType userType = NetworkService.GetPolicyUserType(user, false);
                // Only User and IPAddress are accepted. Any other classification, such as Group,
                // adds an error naming the offending value.
                switch (userType)
                {
                    case PolicyUserType.User:
                        break;
                    case PolicyUserType.IPAddress:
                        break;
                    default:
                        ModelState.AddModelError("ExcludedUsers", string.Format(Resources.Resources.ValidationNOTValidUserIP, user));
                        break;
                }

                // The entry is kept even when it failed validation, so the form shown again lists
                // everything the user typed, each with its detected type.
                excludedUsers.Add(new SearchTermsMonitoringExcludedUser { Name = user, UserType = userType });
            }

            if (ModelState.IsValid)
            {
                try
                {
                    // The reverse of the GET mapping: IPAddress becomes IsUser = false. The Select
                    // is lazy and is only enumerated inside the service call, so failures during
                    // that enumeration are still caught below.
                    var stmUsers = excludedUsers.Select(user =>
                        new SettingsUser
                        {
                            Name = user.Name,
                            IsUser = user.UserType == PolicyUserType.User
                        });
                    PolicySettingsService.SetSearchTermsMonitoringExcludedUsers(stmUsers);
                }
                catch (Exception ex)
                {
                    // HandleSettingsException deals with the failure, and the entered list is
                    // shown again instead of redirecting, so nothing the user typed is lost.
                    HandleSettingsException(ex);
                    return View(new ExcludedUsersList { ExcludedUsers = excludedUsers });
                }
                // Redirects after a successful post, so refreshing the page does not resubmit the
                // form.
                return RedirectToAction("Index");
            }

            return View(new ExcludedUsersList { ExcludedUsers = excludedUsers });
        }

        #endregion

        #region Web Filtering Policy
        /// <summary>
        /// The policy ids and their new positions arrive as two separate sequences, bound straight
        /// from the request. Pairing them up is left entirely to ReorderPolicies.
        /// </summary>
        [AjaxOnly]
        public void SaveWebFilteringPoliciesOrder(IEnumerable<Guid> policyIds, IEnumerable<int> order)
        {
            PolicySettingsService.ReorderPolicies(PolicySettingType.WebFiltering, policyIds, order);
        }

        [AjaxOnly]
        public void UpdateWebFilteringPolicyStatus(Guid policyId, bool enabled)
        {
            PolicySettingsService.ChangePolicyState(PolicySettingType.WebFiltering, policyId, enabled);
        }

        [AjaxOnly]
        public void RemoveWebFilteringPolicy(Guid policyId)
        {
            PolicySettingsService.RemovePolicy(PolicySettingType.WebFiltering, policyId);
        }

        /// <summary>
        /// Opens the filtering policy editor. Guid.Empty means a new policy; any other id loads the
        /// saved one. Both branches render the shared FilteringPolicy view.
        /// </summary>
        [HttpGet]
        public ActionResult WebFilteringPolicy(Guid policyId)
        {
            if (policyId == Guid.Empty)
            {
                // New-policy defaults: enabled, the shared default schedule, a reputation index of
                // 40, localized notification messages, and every known website category set to
                // Allow. Id stays Guid.Empty and is posted back with the form.
                var wfp = new WebFilteringPolicy
                {
                    Id = policyId,
                    Schedule = Common.Constants.DefaultSchedule,
                    PolicyEnabled = true,
                    FilterOnReputationIndex = 40,
                    NotifyBreacherMessage = Resources.Resources.NotifyUserMessage,
                    NotifyAdministratorsMessage = Resources.Resources.NotifyAdminMessage,
                    CategorySubTypes = PolicySettingsService.GetWebsiteCategories().Select(c => new CategorySubType
                    {
                        ID = c.ID,
                        Name = c.Name,
                        CategoryTypeAction = CategoryTypeAction.Allow
                    }
                        ).
                                                         ToList(),
                };

                // The grouped category lookup is built from the same CategorySubTypes list the
                // form edits, so the groups and the selections agree.
                ViewBag.CategoryGroups = GetWebsiteContentCategories(wfp.CategorySubTypes);
                return View("FilteringPolicy", wfp);
            }
            else
            {
                // Copies the saved policy field by field. Category subtypes and override rules are
                // copied into the view model's own types and turned into lists before rendering.
                var wfpLoaded = PolicySettingsService.GetWebFilteringPolicy(policyId);
                var wfp =
                    new WebFilteringPolicy
                        {
                            Id = wfpLoaded.ID,
                            IsDefault = wfpLoaded.Default,
                            ApplyPolicyTo = wfpLoaded.ApplyPolicyTo,
                            PolicyEnabled = wfpLoaded.Enabled,
                            CategorySubTypes = wfpLoaded.CategorySubTypes.Select(st => new CategorySubType
                            {
                                ID = st.ID,
                                Name = st.Name,
                                CategoryTypeAction = st.CategoryTypeAction
                            }).ToList(),
                            PolicyName = wfpLoaded.Name,
                            Order = wfpLoaded.Order,
                            ExcludedSites = wfpLoaded.ExcludedSites,
                            FilterOnReputation = wfpLoaded.FilterOnReputation,
                            FilterOnReputationIndex = wfpLoaded.FilterOnReputationIndex,
                            IncludedSites = wfpLoaded.IncludedSites,
                            NotifyAdministrators = wfpLoaded.NotifyAdministrators,
                            NotifyAdministratorsEmails = wfpLoaded.NotifyAdministratorsEmails,
                            NotifyAdministratorsMessage =
                                wfpLoaded.NotifyAdministratorsMessage,
                            NotifyBreacher = wfpLoaded.NotifyBreacher,
                            NotifyBreacherMessage = wfpLoaded.NotifyBreacherMessage,
                            Schedule = wfpLoaded.Schedule,
                            OverrideRules = wfpLoaded.OverrideRules.Select(r => new WebFilteringPolicyRule
                            {
                                ID = r.ID,
                                CategoryTypeAction = r.CategoryTypeAction,
                                Rule = r.Rule
                            }).ToList()
                        };

                // ViewBag does not carry over between requests, so every path that renders
                // FilteringPolicy must set CategoryGroups again. The POST repeats this too.
                ViewBag.CategoryGroups = GetWebsiteContentCategories(wfp.CategorySubTypes);
                return View("FilteringPolicy", wfp);
            }
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult WebFilteringPolicy(WebFilteringPolicy webFilteringPolicy)
        {
            // The shared validators run first, and keys are removed from ModelState afterwards.
            // ModelState.Remove drops an entry together with all its errors, so errors the
            // validators added under those keys are discarded as well.
            ValidateInternetPolicy(webFilteringPolicy, ModelState, false);
            ValidatePolicySchedule(webFilteringPolicy.Schedule, ModelState);

            // The reputation index only matters when reputation filtering is on. With it off, any
            // binding or range error on the index is ignored.
            if (!webFilteringPolicy.FilterOnReputation)
            {
                ModelState.Remove("FilterOnReputationIndex");
            }

            // Clears every error recorded under Id, so a new policy posting Guid.Empty is not
            // blocked by it.
            ModelState.Remove("Id");

            // When cloning to remote, the three notification fields are not validated. Instead an
            // extra check is made on the set of targets.
            if (webFilteringPolicy.CloneToRemote)
            {
                ModelState.Remove("NotifyBreacherMessage");
                ModelState.Remove("NotifyAdministratorsMessage");
                ModelState.Remove("NotifyAdministratorsEmails");
                // The compatibility check runs only when UserToAdd has no error yet, so at most
                // one message shows under that field.
                if (ModelState["UserToAdd"].Errors.Count == 0)
                {
                    // The error is added when every target classifies as an IP address or a group.
                    // For example, a list with one IP address and one group fails, but adding a
                    // single user makes it pass. All returns true for an empty list, so an empty
                    // but non-null ApplyPolicyTo also gets the error; a null list skips the check.
                    if (webFilteringPolicy.ApplyPolicyTo != null &&
                        webFilteringPolicy.ApplyPolicyTo.All(
                        ent =>
                        {
                            var userType = NetworkService.GetPolicyUserType(ent, true);
                            return userType == PolicyUserType.IPAddress || userType == PolicyUserType.Group;
                        }))
                        ModelState.AddModelError("UserToAdd", Resources.Resources.PolicyIncompatible);
                }
            }

            // Errors kept from the validators and the extra checks above all count here, so the
            // service is only called with a fully valid form.
            if (ModelState.IsValid)
            {

                // Copies the view model into the service model. Null category or rule lists become
                // empty lists. Override rule IDs are not copied. Each rule string is HTML-decoded
                // before saving, the same decoding WebFilteringPolicyRule applies when it compares
                // rule entries to category names.
                var webPolicy = new Services.Models.WebFilteringPolicy
                {
                    ApplyPolicyTo = webFilteringPolicy.ApplyPolicyTo,
                    CategorySubTypes = webFilteringPolicy.CategorySubTypes == null ? new List<Services.Models.CategorySubType>() :
                        webFilteringPolicy.CategorySubTypes.Select(c => new Services.Models.CategorySubType
                        {
                            CategoryTypeAction = c.CategoryTypeAction,
                            Name = c.Name,
                            ID = c.ID
                        }).ToList(),
                    Default = webFilteringPolicy.IsDefault,
                    Enabled = webFilteringPolicy.PolicyEnabled,
                    ExcludedSites = webFilteringPolicy.ExcludedSites,
                    IncludedSites = webFilteringPolicy.IncludedSites,
                    FilterOnReputation = webFilteringPolicy.FilterOnReputation,
                    FilterOnReputationIndex = webFilteringPolicy.FilterOnReputationIndex,
                    ID = webFilteringPolicy.Id,
                    Name = webFilteringPolicy.PolicyName,
                    NotifyAdministrators = webFilteringPolicy.NotifyAdministrators,
                    NotifyAdministratorsEmails = webFilteringPolicy.NotifyAdministratorsEmails,
                    NotifyAdministratorsMessage = webFilteringPolicy.NotifyAdministratorsMessage,
                    NotifyBreacher = webFilteringPolicy.NotifyBreacher,
                    NotifyBreacherMessage = webFilteringPolicy.NotifyBreacherMessage,
                    Order = webFilteringPolicy.Order,
                    OverrideRules = webFilteringPolicy.OverrideRules == null ? new List<Services.Models.WebFilteringPolicyRule>() : webFilteringPolicy.OverrideRules.Select(r => new Services.Models.WebFilteringPolicyRule
                    {
                        CategoryTypeAction = r.CategoryTypeAction,
                        Rule = r.Rule != null ? r.Rule.Select(rl => Server.HtmlDecode(rl)) : null
                    }).ToList(),
                    Schedule = webFilteringPolicy.Schedule
                };

                try
                {
                    // The CloneToRemote flag goes to the service with the policy, and it also
                    // decides the redirect target below.
                    PolicySettingsService.UpdateWebFilteringPolicy(webPolicy, webFilteringPolicy.CloneToRemote);
                }
                catch (Exception ex)
                {
                    HandleSettingsException(ex);
                    // On a save failure the form is shown again. CategoryGroups is rebuilt from
                    // the posted subtypes so the user's selections stay in place.
                    ViewBag.CategoryGroups = GetWebsiteContentCategories(webFilteringPolicy.CategorySubTypes);
                    return View("FilteringPolicy", webFilteringPolicy);
                }

                // A cloned policy sends the user to the Index of the RemoteFilteringPolicies
                // controller with no route values; otherwise back to this controller's Index.
                return webFilteringPolicy.CloneToRemote
                    ? RedirectToAction("Index", "RemoteFilteringPolicies", new { })
                    : RedirectToAction("Index");
            }

            ViewBag.CategoryGroups = GetWebsiteContentCategories(webFilteringPolicy.CategorySubTypes);
            return View("FilteringPolicy", webFilteringPolicy);
        }

        /// <summary>
        /// Renders one override rule row as a partial view. It has no verb attribute, so it answers
        /// both GET and POST. An empty rule gets a new Guid as its ID. A non-empty rule keeps its
        /// bound ID, and the categories it already uses are removed from the list offered for
        /// picking.
        /// </summary>
        public ActionResult WebFilteringPolicyRule(WebFilteringPolicyRule webFilteringPolicyRule)
        {
            var availableCategories = PolicySettingsService.GetWebsiteCategories().ToList();

            // Null and empty rules take the same branch, so a brand-new row always gets a fresh
            // ID.
            if (webFilteringPolicyRule.Rule == null || !webFilteringPolicyRule.Rule.Any())
            {
                webFilteringPolicyRule.ID = Guid.NewGuid();
            }
            else
            {
                foreach (var usedCategory in webFilteringPolicyRule.Rule)
                {
                    // Rule entries arrive HTML-encoded and category names are compared decoded.
                    // For example, a posted "Arts &amp; Culture" matches the category "Arts &
                    // Culture".
                    var decodedUsedCategory = Server.HtmlDecode(usedCategory);
                    // Entries that match no category are skipped. A name listed twice removes its
                    // category only once, because on the second pass Any no longer finds it.
                    if (availableCategories.Any(c => c.Name.Equals(decodedUsedCategory)))
                    {
                        var availableCategoryUsedInRule = availableCategories.First(c => c.Name.Equals(decodedUsedCategory));
                        availableCategories.Remove(availableCategoryUsedInRule);
                    }
                }
            }

            ViewBag.AvailableCategories = availableCategories;
            // SetNoStore tells the browser and any caches not to keep this response, so each
            // request rebuilds the available-category list from current data.
            Response.Cache.SetNoStore();

            return PartialView(webFilteringPolicyRule);
        }
        #endregion

        #region Web Browsing Policy
        [AjaxOnly]
        public void SaveWebBrowsingPoliciesOrder(IEnumerable<Guid> policyIds, IEnumerable<int> order)
        {
            PolicySettingsService.ReorderPolicies(PolicySettingType.WebBrowsing, policyIds, order);
        }

        [AjaxOnly]
        public void UpdateWebBrowsingPolicyStatus(Guid policyId, bool enabled)
        {
            PolicySettingsService.ChangePolicyState(PolicySettingType.WebBrowsing, policyId, enabled);
        }

        [AjaxOnly]
        public void RemoveWebBrowsingPolicy(Guid policyId)
        {
            PolicySettingsService.RemovePolicy(PolicySettingType.WebBrowsing, policyId);
        }

        /// <summary>
        /// The reset is keyed by policy name, not by id, and an empty string is passed as the
        /// second argument to ResetWebBrowsingData.
        /// </summary>
        [AjaxOnly]
        public void ResetWebBrowsingPoliciesTresholds(string policyName)
        {
            WebBrowsingService.ResetWebBrowsingData(policyName, "");
        }

        [HttpGet]
        public ActionResult WebBrowsingPolicy(Guid policyId)
        {
            // The category picker gets only names, for both types and subtypes. The same lookup is
            // built again in the POST.
            ViewBag.Categories = PolicySettingsService.GetCategoryTypes().
                Select(ct => new CategoryType
                {
                    Name = ct.Name,
                    Subtypes = ct.Subtypes.Select(c => 
                            new CategorySubType { 
                                Name = c.Name
                    })
                });


            // Defaults for a new browsing policy: a one-day time scale and localized notification
            // messages. When an id is given, this object is replaced entirely.
            var wbp = new WebBrowsingPolicyViewModel
                {
                    Id = policyId,
                    TimeScale = UI.Models.TimeScale.Day,
                    NotifyAdministratorsMessage = Resources.Resources.WBPolicyAdminMessage,
                    NotifyBreacherMessage = Resources.Resources.WBPolicyBreacherMessage
                };

            if (policyId != Guid.Empty)
            {
                // For a saved policy the editor is filled from the stored users' values, limited
                // categories, sites, limits and notification settings. The period goes through
                // ConvertTimeScale, and the POST converts it back the same way.
                var savedPolicy = PolicySettingsService.GetWebBrosingPolicy(policyId);
                // A stored category named "any", in any letter case, is shown as the localized
                // AllCategories label. The POST turns that label back into "any", so a round trip
                // stores "any" again. For example, a stored "ANY" is shown as the label and saved
                // back as "any".
                wbp = new WebBrowsingPolicyViewModel
                {
                    Id = policyId,
                    ApplyPolicyTo = savedPolicy.Users.Select(u => u.Value),
                    Categories = savedPolicy.LimitedCategories.Select(c => new CategorySubType
                    {
                        Name = string.Equals(c.Name, "any", StringComparison.InvariantCultureIgnoreCase)
                                   ? Resources.Resources.AllCategories
                                   : c.Name
                    }),
                    LimitByBandwidth = savedPolicy.LimitByBandwidth,
                    LimitSize = savedPolicy.LimitSize,
                    LimitUnit = savedPolicy.LimitUnit,
                    NotifyAdministrators = savedPolicy.PolicyViolationNotification.NotifyAdministrators,
                    NotifyAdministratorsEmails = savedPolicy.PolicyViolationNotification.AdminNotificationEmails,
                    NotifyAdministratorsMessage = savedPolicy.PolicyViolationNotification.AdminMessage,
                    NotifyBreacher = savedPolicy.PolicyViolationNotification.NotifyUsers,
                    NotifyBreacherMessage = savedPolicy.PolicyViolationNotification.UserMessage,
                    PolicyDescription = savedPolicy.Description,
                    PolicyEnabled = savedPolicy.Enabled,
                    PolicyName = savedPolicy.Name,
                    Sites = savedPolicy.LimitedSites,
                    TimeScale = savedPolicy.LimitPeriod.ConvertTimeScale(),
                    ExcludedSites = savedPolicy.ExcludedSites
                };
            }

            return View(wbp);
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult WebBrowsingPolicy(WebBrowsingPolicyViewModel webBrowsingPolicy)
        {
            // The category lookup is set before validation so that every path that shows the form
            // again has it.
            ViewBag.Categories = PolicySettingsService.GetCategoryTypes().
                Select(ct => new CategoryType
                {
                    Name = ct.Name,
                    Subtypes = ct.Subtypes.Select(c => new CategorySubType
                    {
                        Name = c.Name
                    })
                });

            // Id is removed before ValidateInternetPolicy runs here, so only errors already under
            // Id are cleared. Anything the validator adds under Id afterwards still counts.
            ModelState.Remove("Id");

            ValidateInternetPolicy(webBrowsingPolicy, ModelState, false);

            // A browsing limit needs at least one category or one site. IsNullOrEmpty accepts
            // null, so a missing list and an empty list both fail. The error is keyed to the
            // category input.
            if (webBrowsingPolicy.Categories.IsNullOrEmpty() && webBrowsingPolicy.Sites.IsNullOrEmpty())
            {
                ModelState.AddModelError("CategoryToAdd", Resources.Resources.CategorySiteRequired);
            }

            if (ModelState.IsValid)
            {
                // The view model becomes the service's WebBrowsingPolicy. The category and user
                // mappings are lazy Selects, evaluated when the service enumerates them.
                var webPolicy = new WebBrowsingPolicy
                {
                    Id = webBrowsingPolicy.Id,
                    Name = webBrowsingPolicy.PolicyName,
                    Description = webBrowsingPolicy.PolicyDescription,
                    Enabled = webBrowsingPolicy.Id == Guid.Empty || webBrowsingPolicy.PolicyEnabled,
                    ExcludedSites = webBrowsingPolicy.ExcludedSites,
                    LimitByBandwidth = webBrowsingPolicy.LimitByBandwidth,
                    LimitedCategories = (webBrowsingPolicy.Categories ?? Enumerable.Empty<CategorySubType>()).Select(c =>
                        new Services.Models.CategorySubType
                            {
                                Name = string.Equals(c.Name, Resources.Resources.AllCategories, StringComparison.InvariantCultureIgnoreCase)
                                           ? "any"
                                           : c.Name
                            }),
                    LimitedSites = webBrowsingPolicy.Sites,
                    LimitPeriod = webBrowsingPolicy.TimeScale.ConvertTimeScale(),
                    LimitSize = webBrowsingPolicy.LimitSize, 
                    LimitUnit = webBrowsingPolicy.LimitUnit,
                    PolicyViolationNotification =
                            new PolicyViolationNotificationData
                                {
                                    AdminMessage = webBrowsingPolicy.NotifyAdministratorsMessage,
                                    AdminNotificationEmails = webBrowsingPolicy.NotifyAdministratorsEmails,
                                    NotifyAdministrators = webBrowsingPolicy.NotifyAdministrators,
                                    NotifyUsers = webBrowsingPolicy.NotifyBreacher,
                                    UserMessage = webBrowsingPolicy.NotifyBreacherMessage,
                                },
                    Users = (webBrowsingPolicy.ApplyPolicyTo ?? Enumerable.Empty<string>()).Select(u => new PolicyUser
                    {
                        Type = NetworkService.GetPolicyUserType(u, false),
                        Value = u.Equals("All Users", StringComparison.InvariantCultureIgnoreCase) ? "All Users" : u
                    })
                };

                try
                {
                    PolicySettingsService.AddOrUpdateWebBrowsingPolicy(webPolicy);
                }
                catch (Exception ex)
                {
                    HandleSettingsException(ex);
                    // The category lookup is already in ViewBag from the start of the action, so
                    // the form can be shown again directly.
                    return View(webBrowsingPolicy);
                }


                return RedirectToAction("Index");    
            }

            return View(webBrowsingPolicy);
        }

        #endregion

        #region Instant Messaging Policy


        [AjaxOnly]
        public void SaveIMPoliciesOrder(IEnumerable<Guid> policyIds, IEnumerable<int> order)
        {
            PolicySettingsService.ReorderPolicies(PolicySettingType.InstantMessaging, policyIds, order);
        }

        [AjaxOnly]
        public void UpdateIMPolicyStatus(Guid policyId, bool enabled)
        {
            PolicySettingsService.ChangePolicyState(PolicySettingType.InstantMessaging, policyId, enabled);
        }

        [AjaxOnly]
        public void RemoveIMPolicy(Guid policyId)
        {
            PolicySettingsService.RemovePolicy(PolicySettingType.InstantMessaging, policyId);
        }

        /// <summary>
        /// Opens the instant-messaging editor. A new policy starts with every application and
        /// social-app flag set to allowed and localized notification messages; a saved one replaces
        /// those values with its stored ones.
        /// </summary>
        [HttpGet]
        public ActionResult IMPolicy(Guid policyId)
        {

            var imp = new InstantMessagingPolicy
                {
                    Id = policyId,
                    GoogleTalk = true,
                    OnlinePortals = true,
                    YahooMessenger = true,
                    FacebookChat = true,
                    NotifyAdministratorsMessage = Resources.Resources.IMPolicyAdminMessage,
                    NotifyBreacherMessage = Resources.Resources.IMPolicyBreacherMessage,
                    FacebookApps = true,
                    GooglePlusApps = true,
                    TwitterApps = true,
                    OtherSocialApps = true,
                };

            if (policyId != Guid.Empty)
            {
                var savedPolicy = PolicySettingsService.GetInstantMessagingPolicy(policyId);
                // Each stored Allow flag maps to the matching view flag, and ApplyPolicyTo keeps
                // only the users' values, dropping their stored types. The POST works out the
                // types again.
                imp = new InstantMessagingPolicy
                {
                    Id = policyId,
                    ApplyPolicyTo = savedPolicy.Users.Select(u => u.Value),
                    GoogleTalk = savedPolicy.AllowGoogleTalk,
                    IsDefault = savedPolicy.IsDefault,
                    NotifyAdministrators = savedPolicy.PolicyViolationNotification.NotifyAdministrators,
                    NotifyAdministratorsEmails = savedPolicy.PolicyViolationNotification.AdminNotificationEmails,
                    NotifyAdministratorsMessage = savedPolicy.PolicyViolationNotification.AdminMessage,
                    NotifyBreacher = savedPolicy.PolicyViolationNotification.NotifyUsers,
                    NotifyBreacherMessage = savedPolicy.PolicyViolationNotification.UserMessage,
                    OnlinePortals = savedPolicy.AllowOnlinePortals,
                    PolicyDescription = savedPolicy.Description,
                    PolicyEnabled = savedPolicy.Enabled,
                    PolicyName = savedPolicy.Name,
                    YahooMessenger = savedPolicy.AllowYahooMessenger,
                    FacebookChat = savedPolicy.AllowFacebookChat,
                    FacebookApps = savedPolicy.AllowFacebookApps,
                    GooglePlusApps = savedPolicy.AllowGooglePlusApps,
                    TwitterApps = savedPolicy.AllowTwitterApps,
                    OtherSocialApps = savedPolicy.AllowOtherSocialApps,
                };

            }
            return View(imp);
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult IMPolicy(InstantMessagingPolicy iMPolicy)
        {
            ModelState.Remove("Id");

            // For the default policy, errors on ApplyPolicyTo are cleared. Like Id, this happens
            // before ValidateInternetPolicy, so only errors already present are removed.
            if (iMPolicy.IsDefault)
            {
                ModelState.Remove("ApplyPolicyTo");
            }

            ValidateInternetPolicy(iMPolicy, ModelState, false);

            if (ModelState.IsValid)
            {
                // New policies are forced to enabled, as in the browsing save. User values are
                // stored exactly as typed, with no "All Users" normalization. Each type comes from
                // GetPolicyUserType when the service enumerates the lazy Select.
                var policy = new Services.Models.InstantMessagingPolicy
                    {
                        AllowGoogleTalk = iMPolicy.GoogleTalk,
                        AllowOnlinePortals = iMPolicy.OnlinePortals,
                        AllowYahooMessenger = iMPolicy.YahooMessenger,
                        AllowFacebookChat = iMPolicy.FacebookChat,
                        AllowFacebookApps = iMPolicy.FacebookApps,
                        AllowGooglePlusApps = iMPolicy.GooglePlusApps,
                        AllowTwitterApps = iMPolicy.TwitterApps,
                        AllowOtherSocialApps = iMPolicy.OtherSocialApps,

                        Description = iMPolicy.PolicyDescription,
                        Enabled = iMPolicy.Id == Guid.Empty || iMPolicy.PolicyEnabled,
                        Id = iMPolicy.Id,
                        IsDefault = iMPolicy.IsDefault,
                        Name = iMPolicy.PolicyName,
                        PolicyViolationNotification =
                        new PolicyViolationNotificationData
                            {
                                AdminMessage = iMPolicy.NotifyAdministratorsMessage,
                                AdminNotificationEmails = iMPolicy.NotifyAdministratorsEmails,
                                NotifyAdministrators = iMPolicy.NotifyAdministrators,
                                NotifyUsers = iMPolicy.NotifyBreacher,
                                UserMessage = iMPolicy.NotifyBreacherMessage
                            },
                        Users = (iMPolicy.ApplyPolicyTo ?? Enumerable.Empty<string>()).Select(u => new PolicyUser
                        {
                            Type = NetworkService.GetPolicyUserType(u, false),
                            Value = u
                        })
                    };

                try
                {
                    PolicySettingsService.AddOrUpdateInstantMessagingPolicy(policy);
                }
                catch (Exception ex)
                {
                    HandleSettingsException(ex);
                    return View(iMPolicy);
                }

                return RedirectToAction("Index");
            }

            return View(iMPolicy);
        }

        #endregion

        #region Streaming Media Policy

        [AjaxOnly]
        public void SaveSMPoliciesOrder(IEnumerable<Guid> policyIds, IEnumerable<int> order)
        {
            PolicySettingsService.ReorderPolicies(PolicySettingType.StreamingMedia, policyIds, order);
        }

        [AjaxOnly]
        public void UpdateSMPolicyStatus(Guid policyId, bool enabled)
        {
            PolicySettingsService.ChangePolicyState(PolicySettingType.StreamingMedia, policyId, enabled);
        }

        [AjaxOnly]
        public void RemoveSMPolicy(Guid policyId)
        {
            PolicySettingsService.RemovePolicy(PolicySettingType.StreamingMedia, policyId);
        }

        /// <summary>
        /// Opens the streaming-media editor. Guid.Empty gives a new policy with the default
        /// schedule, enabled, every media source flag on and localized messages; any other id loads
        /// the saved policy.
        /// </summary>
        [HttpGet]
        public ActionResult SMPolicy(Guid policyId)
        {
            if (policyId == Guid.Empty)
            {
                var sMPolicy = new StreamingMediaPolicy
                {
                    Id = policyId,
                    Schedule = Common.Constants.DefaultSchedule,
                    PolicyEnabled = true,
                    GenericSiteStreams = true,
                    ImageAndVideoSearch = true,
                    ITunes = true,
                    QuickTime = true,
                    StreamingMedia = true,
                    Winamp = true,
                    WindowsMediaPlayer = true,
                    NotifyAdministratorsMessage = Resources.Resources.SMPolicyAdminMessage,
                    NotifyBreacherMessage = Resources.Resources.SMPolicyBreacherMessage
                };


                return View(sMPolicy);
            }
            else
            {
                var savedPolicy = PolicySettingsService.GetStreamingMediaPolicy(policyId);
                // The saved policy is copied field by field, including its schedule and its
                // included and excluded sites.
                var sMPolicy = new StreamingMediaPolicy
                {
                    ApplyPolicyTo = savedPolicy.ApplyPolicyTo,
                    PolicyEnabled = savedPolicy.Enabled,
                    ExcludedSites = savedPolicy.ExcludedSites,
                    GenericSiteStreams = savedPolicy.GenericSiteStreams,
                    Id = savedPolicy.ID,
                    IsDefault = savedPolicy.Default,
                    ImageAndVideoSearch = savedPolicy.ImageAndVideoSearch,
                    IncludedSites = savedPolicy.IncludedSites,
                    ITunes = savedPolicy.ITunes,
                    NotifyAdministrators = savedPolicy.NotifyAdministrators,
                    NotifyAdministratorsEmails = savedPolicy.NotifyAdministratorsEmails,
                    NotifyAdministratorsMessage =
                        savedPolicy.NotifyAdministratorsMessage,
                    NotifyBreacher = savedPolicy.NotifyBreacher,
                    NotifyBreacherMessage = savedPolicy.NotifyBreacherMessage,
                    PolicyName = savedPolicy.Name,
                    QuickTime = savedPolicy.QuickTime,
                    Schedule = savedPolicy.Schedule,
                    StreamingMedia = savedPolicy.StreamingMedia,
                    Winamp = savedPolicy.Winamp,
                    WindowsMediaPlayer = savedPolicy.WindowsMediaPlayer
                };

                // Only the saved-policy branch marks the response as not to be stored, so an
                // edited policy is fetched fresh each time.
                Response.Cache.SetNoStore();
                return View(sMPolicy);
            }
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult SMPolicy(StreamingMediaPolicy sMPolicy)
        {
            // As in the filtering save, the validators run before Id is removed, so any error they
            // place under Id is discarded too.
            ValidateInternetPolicy(sMPolicy, ModelState, false);
            ValidatePolicySchedule(sMPolicy.Schedule, ModelState);

            ModelState.Remove("Id");

            if (ModelState.IsValid)
            {
                // Enabled comes straight from the checkbox, even for a new policy. The GET starts
                // new policies checked, so a new policy saved unchecked is stored as disabled.
                var policy = new Services.Models.StreamingMediaPolicy
                {
                    ID = sMPolicy.Id,
                    Enabled = sMPolicy.PolicyEnabled,
                    Name = sMPolicy.PolicyName,
                    Default = sMPolicy.IsDefault,
                    Schedule = sMPolicy.Schedule,
                    NotifyAdministrators = sMPolicy.NotifyAdministrators,
                    NotifyAdministratorsEmails = sMPolicy.NotifyAdministratorsEmails,
                    NotifyAdministratorsMessage = sMPolicy.NotifyAdministratorsMessage,
                    NotifyBreacher = sMPolicy.NotifyBreacher,
                    NotifyBreacherMessage = sMPolicy.NotifyBreacherMessage,
                    ExcludedSites = sMPolicy.ExcludedSites,
                    IncludedSites = sMPolicy.IncludedSites,
                    ApplyPolicyTo = sMPolicy.ApplyPolicyTo,
                    GenericSiteStreams = sMPolicy.GenericSiteStreams,
                    ImageAndVideoSearch = sMPolicy.ImageAndVideoSearch,
                    ITunes = sMPolicy.ITunes,
                    QuickTime = sMPolicy.QuickTime,
                    StreamingMedia = sMPolicy.StreamingMedia,
                    Winamp = sMPolicy.Winamp,
                    WindowsMediaPlayer = sMPolicy.WindowsMediaPlayer
                };

                try
                {
                    PolicySettingsService.UpdateStreamingMediaPolicy(policy);
                }
                catch (Exception ex)
                {
                    HandleSettingsException(ex);
                    // Streaming media has no ViewBag lookups, so the posted model is enough to
                    // show the form again after a save failure.
                    return View(sMPolicy);
                }
                return RedirectToAction("Index");
            }
            else
            {
                return View(sMPolicy);
            }
        }

        #endregion
    }
}
