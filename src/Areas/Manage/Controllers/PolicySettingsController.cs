/*
 * Serves the pages and AJAX endpoints that list, edit, clone, save, delete, enable and reorder
 * local filter policies through FilterRuleSettingsService. Index and QuickPolicyEdit render the
 * shared "PolicySettings/Index" view from GetBasePolicySettingsConfig, and the edit form is loaded
 * as a partial by EditPolicy or ClonePolicy and posted back to SavePolicySettings. Calls to
 * PolicySettingsConverterHelper that take a flag pass false here. DeletePolicy and
 * UpdatePolicyStatus leave the default policy untouched. A failed save stores ModelState in
 * TempData["PrevModelState"] and returns the edit partial, while a successful one returns JSON
 * carrying the Index URL.
 */
namespace LANDETRO.WebMonitor.UI.Areas.Manage.Controllers
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Web.Mvc;
    using System.Web.Routing;

    using Common;
    using Common.Extensions;

    using LANDETRO.WebMonitor.UI.Areas.Manage.Models;
    using LANDETRO.WebMonitor.UI.Helpers;
    using LANDETRO.WebMonitor.UI.Infrastructure;
    using ControllerBase = LANDETRO.WebMonitor.UI.Infrastructure.ControllerBase;
    using LANDETRO.WebMonitor.UI.Models;
    using LANDETRO.WebMonitor.UI.Services.Models;

    using Resources;

    using RuleType = LANDETRO.WebMonitor.UI.Models.RuleType;
    using PolicySummary = LANDETRO.WebMonitor.UI.Areas.Manage.Models.PolicySummary;

    [ViewSettingsAuthorize]
    public class PolicySettingsController : ControllerBase
    {
        /// <summary>
        /// Duration 0 makes every request render again, so IsPoliciesListEmpty and the tutorial
        /// flag reflect current data.
        /// </summary>
        [OutputCache(Duration = 0, VaryByParam = "*")]
        [HttpGet]
        public ActionResult Index()
        {
            return this.View("PolicySettings/Index", this.GetBasePolicySettingsConfig());
        }

        [OutputCache(Duration = 0, VaryByParam = "*")]
        [HttpGet]
        public ActionResult QuickPolicyEdit(PolicyQuickFilter filter)
        {
            // Always stop actions
            filter.PolicyAction = FilterAction.AtionDeny;
            // The route values carry the quick filter, with its forced deny action, to EditPolicy,
            // which merges them into the form.
            RouteValueDictionary routeValues = PolicySettingsConverterHelper.ConvertQuickFilterToRoute(filter);
            PolicySettingsConfig model = this.GetBasePolicySettingsConfig();
            // An EditUrl is produced only when a PolicyID is given; without one the page opens
            // without a pending edit.
            model.EditUrl = filter.PolicyID.IsNullOrEmpty() ? null : this.Url.Action("EditPolicy", "PolicySettings", routeValues);

            return this.View("PolicySettings/Index", model);
        }

        [HttpPost]
        public ActionResult SavePolicySettings(UnifiedPolicySettingsViewModel policySettings)
        {
            // Validation runs first, so the access-request reset below also shows in the form
            // returned on failure.
            this.ValidateUnifiedPolicy(policySettings, this.ModelState, false);
            // Access requests are kept only for deny actions; for any other action the flag is
            // cleared before saving.
            if (policySettings.ActionPanel.Action != FilterAction.AtionDeny)
            {
                policySettings.ActionPanel.IsEnabledAccessRequest = false;
            }

            if (this.ModelState.IsValid)
            {
                policySettings.LastModified = DateTime.Now;
                // An empty Id marks an unsaved policy, as produced by ClonePolicy or by EditPolicy
                // with an empty ID; it gets a new Id and starts enabled.
                if (policySettings.Id == Guid.Empty)
                {
                    policySettings.Id = Guid.NewGuid();
                    policySettings.PolicyEnabled = true;
                }
                else
                {
                    // Overriding policy order in settings to match the previous, as it's not a part of edit in UnifiedPolicyViewModel
                    policySettings.Order = FilterRuleSettingsService.GetUnifiedPolicy(policySettings.Id).Order;
                }

                var policy = (UnifiedPolicySettings)null;
                // The default policy skips DisableNotConfiguredWBRule and uses its own converter.
                if (policySettings.RuleType == RuleType.Default)
                {
                    policy = PolicySettingsConverterHelper.ConvertDefaultPolicyViewModelToDefaultPolicyServiceModel(policySettings);
                }
                else
                {
                    // When saving a new policy (not the default), if a WB panel record is empty then set provider to disable, but don't touch default policy
                    this.DisableNotConfiguredWBRule(policySettings);

                    // Convert and save
                    policy = PolicySettingsConverterHelper.ConvertPolicyViewModelToPolicyServiceModel(policySettings);
                }

                FilterRuleSettingsService.AddOrUpdateUnifiedPolicy(policy);
            }
            else
            {
                // If there are errors from panel validations, then convert them to model level error before sending back to the view
                if (this.ModelState.ContainsKey(string.Empty))
                {
                    // Only the first model-level error is surfaced; with two errors under the
                    // empty key, the second is lost.
                    string modelError = this.ModelState[string.Empty].Errors.First().ErrorMessage;
                    this.ModelState.AddModelError("ComponentPanelModelError", modelError);
                    // Clearing the empty-key errors makes the message appear only under
                    // ComponentPanelModelError.
                    this.ModelState[string.Empty].Errors.Clear();
                }

                // The panel auth flags are set again so the returned form reflects the current
                // proxy settings.
                this.SetProxyAuthStatusFlags(policySettings);

                this.TempData["PrevModelState"] = this.ModelState;
                return this.PartialView("PolicySettings/EditPolicy", policySettings);
            }

            return this.Json(new JsonNetResult<string>(this.Url.Action("Index", "PolicySettings")));
        }

        [HttpGet]
        public ActionResult SideBar(SideBar sideBarModel)
        {
            // Sidebar entries are sorted ascending by Order.
            var policies = FilterRuleSettingsService.GetRulesInfo().OrderBy(info => info.Order);
            var sidebar = PolicySettingsConverterHelper.GetSideBar(policies, false);
            sidebar.HideDisabledPolicies = GeneralSettingsService.GetWarningModalShowFlags().HideDisabledPolicies;

            return this.PartialView("PolicySettings/SideBar", sidebar);
        }

        [HttpGet]
        public ActionResult EditPolicy(PolicyQuickFilter filter)
        {
            var policyViewModel = PolicySettingsConverterHelper.GetEmptyPolicyModel(false);
            // The Guid constructor throws for a null or malformed PolicyID; an empty Guid selects
            // the blank new-policy model.
            var parsedGuid = new Guid(filter.PolicyID);
            if (parsedGuid != Guid.Empty)
            {
                var policy = FilterRuleSettingsService.GetUnifiedPolicy(parsedGuid);
                policyViewModel = PolicySettingsConverterHelper.ConvertPolicyServiceModelToPolicyViewModel(policy, false);
            }
            else
            {
                // The create-policy tutorial flag is looked up only for new policies.
                policyViewModel.ShowCreateWarningModal = GeneralSettingsService.GetWarningModalShowFlags().ShowCreatePolicyTutorial;
            }

            // Quick filters are merged after loading, so they override values of both an existing
            // and a new policy.
            PolicySettingsConverterHelper.MergeQuickFilters(policyViewModel, filter);
            
            this.SetProxyAuthStatusFlags(policyViewModel);

            return this.PartialView("PolicySettings/EditPolicy", policyViewModel);
        }

        [HttpGet]
        public ActionResult ClonePolicy(Guid policyId)
        {
            var policy = FilterRuleSettingsService.GetUnifiedPolicy(policyId);
            var clonedPolicy = PolicySettingsConverterHelper.ConvertPolicyServiceModelToPolicyViewModel(policy, false);
            // Resetting Id makes SavePolicySettings treat the clone as new and assign it a fresh
            // Id and enabled state.
            clonedPolicy.Id = Guid.Empty;
            clonedPolicy.PolicyName = string.Format(Resources.PolicyCloneFor, clonedPolicy.PolicyName);
            this.ViewBag.IsClonedPolicy = true;

            return this.PartialView("PolicySettings/EditPolicy", clonedPolicy);
        }

        [AjaxOnly]
        public JsonResult DeletePolicy(Guid policyId)
        {
            // Returns false without deleting when the Id is the default policy, so the client can
            // tell the two cases apart.
            if (!FilterRuleSettingsService.IsDefaultPolicy(policyId))
            {
                FilterRuleSettingsService.DeleteUnifiedPolicy(policyId);
                return this.Json(true, JsonRequestBehavior.AllowGet);
            }

            // Should not try to delete default policy!
            return this.Json(false, JsonRequestBehavior.AllowGet);
        }

        [HttpGet]
        public ActionResult PolicySummary()
        {
            // The bool model passed to the shared partial is false here, where the remote
            // controller passes true.
            return this.PartialView("PolicySettings/PolicySummary", false);
        }

        [OutputCache(Duration = 0, VaryByParam = "*")]
        [AjaxOnly]
        public JsonResult GetPoliciesSummary()
        {
            var policyList = PolicySettingsConverterHelper.GetPoliciesSummary(FilterRuleSettingsService.GetAllUnifiedPolicySummary());

            // AllowGet is needed because the grid fetches this JSON with a GET request.
            return this.Json(new JsonGridResult<List<PolicySummary>>(policyList), JsonRequestBehavior.AllowGet);
        }

        [AjaxOnly]
        public void UpdatePolicyStatus(Guid policyId, bool enable)
        {
            // Requests for the default policy are ignored, and no result is returned either way.
            if (!FilterRuleSettingsService.IsDefaultPolicy(policyId))
            {
                FilterRuleSettingsService.UpdateUnifiedPolicyStatus(policyId, enable);
            }
        }

        [AjaxOnly]
        public JsonResult ReorderPolicies(List<Guid> orderedPolicyIdList)
        {
            // A null list, for example when nothing was bound, is skipped, but the response is
            // still true.
            if (orderedPolicyIdList != null)
            {
                FilterRuleSettingsService.ReorderPolicies(orderedPolicyIdList);    
            }

            return this.Json(true);
        }

        /// <summary>
        /// Add an identifier in the model if the web proxy or transparent proxy authentication is enabled.
        /// </summary>
        private void SetProxyAuthStatusFlags(UnifiedPolicySettingsViewModel model)
        {
            var webSettings = ProxySettingsService.GetProxySettings();
            var transparentSettings = ProxySettingsService.GetTransparentProxySettings();
            // Transparent auth counts only when the transparent proxy is enabled: Enabled false
            // with AuthenticationEnabled true yields false.
            var usersPanel = new UsersPanel()
                {
                    IsWebProxyAuthEnabled = webSettings.ProxyAuthenticationEnabled,
                    IsTransparentAuthEnabled = transparentSettings.Enabled ? transparentSettings.AuthenticationEnabled : false
                };
            
            var exceptionsPanel = new ExceptionsPanel()
                {
                    IsWebProxyAuthEnabled = webSettings.ProxyAuthenticationEnabled,
                    IsTransparentAuthEnabled = transparentSettings.Enabled ? transparentSettings.AuthenticationEnabled : false
                };

            // Existing panels keep their posted data; only the auth flags are overwritten.
            if (model.UsersPanel == null)
            {
                model.UsersPanel = usersPanel;
            }
            else
            {
                model.UsersPanel.IsWebProxyAuthEnabled = usersPanel.IsWebProxyAuthEnabled;
                model.UsersPanel.IsTransparentAuthEnabled = usersPanel.IsTransparentAuthEnabled;
            }

            if (model.ExceptionsPanel == null)
            {
                model.ExceptionsPanel = exceptionsPanel;
            }
            else
            {
                model.ExceptionsPanel.IsWebProxyAuthEnabled = exceptionsPanel.IsWebProxyAuthEnabled;
                model.ExceptionsPanel.IsTransparentAuthEnabled = exceptionsPanel.IsTransparentAuthEnabled;
            }

            // Both panels are non-null at this point, so the standalone flag can be set on each.
            var isStandaloneVersion = this.IsStandaloneVersion();
            model.UsersPanel.IsStandaloneVersion = isStandaloneVersion;
            model.ExceptionsPanel.IsStandaloneVersion = isStandaloneVersion;
        }

        /// <summary>
        /// Get the basic policy settings information.
        /// </summary>
        private PolicySettingsConfig GetBasePolicySettingsConfig()
        {
            var model = new PolicySettingsConfig
            {
                IsPoliciesListEmpty = FilterRuleSettingsService.GetRulesInfo().Count() == 0,
                IsRemote = false,
                ShowListPolicyEditTutorial = GeneralSettingsService.GetWarningModalShowFlags().ShowManagePoliciesTutorial
            };

            return model;
        }
    }
}
