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

    /// <summary>
    /// Controller used to manage remote policy rules.
    /// </summary>
    [ViewSettingsAuthorize]
    public class RemotePolicySettingsController : ControllerBase
    {
        /// <summary>
        /// The main gets the partial page that has the rest of the view
        /// </summary>
        /// <returns>The partial view content</returns>
        [OutputCache(Duration = 0, VaryByParam = "*")]
        [HttpGet]
        public ActionResult Index()
        {
            // Shares the local policy views. The config's IsRemote flag lets the view tell the two
            // cases apart.
            return this.View("PolicySettings/Index", this.GetBasePolicySettingsConfig());
        }

        /// <summary>
        /// Create policy quick from link
        /// </summary>
        /// <param name="filter">The filter.</param>
        /// <returns>The policy page</returns>
        [HttpGet]
        [OutputCache(Duration = 0, VaryByParam = "*")]
        public ActionResult QuickPolicyEdit(PolicyQuickFilter filter)
        {
            // Always stop actions
            filter.PolicyAction = FilterAction.AtionDeny;
            // Forced to deny before building the route values, as in the local controller. The
            // edit link points at this controller.
            RouteValueDictionary routeValues = PolicySettingsConverterHelper.ConvertQuickFilterToRoute(filter);
            PolicySettingsConfig model = this.GetBasePolicySettingsConfig();
            // With no PolicyID, EditUrl stays null and only the list is shown.
            model.EditUrl = filter.PolicyID.IsNullOrEmpty() ? null : this.Url.Action("EditPolicy", "RemotePolicySettings", routeValues);

            return this.View("PolicySettings/Index", model);
        }

        /// <summary>
        /// Returns the side bar view
        /// </summary>
        /// <param name="sideBarModel">The model for the side bar</param>
        /// <returns>The view as an ActionResult</returns>
        [HttpGet]
        public ActionResult SideBar(SideBar sideBarModel)
        {
            // Sidebar entries are in ascending order; true marks remote policies.
            var policies = RemoteRulesSettingsService.GetRulesInfo().OrderBy(info => info.Order);
            var sidebar = PolicySettingsConverterHelper.GetSideBar(policies, true);
            sidebar.HideDisabledPolicies = GeneralSettingsService.GetWarningModalShowFlags().HideDisabledPolicies;
            
            return this.PartialView("PolicySettings/SideBar", sidebar);
        }

        /// <summary>
        /// Gets the policy view
        /// </summary>
        /// <param name="filter">The filter of the policy</param>
        /// <returns>The policy view content</returns>
        [HttpGet]
        public ActionResult EditPolicy(PolicyQuickFilter filter)
        {
            // This starting model is always replaced in one branch or the other.
            var policyViewModel = new UnifiedPolicySettingsViewModel();
            // PolicyID must parse as a GUID, or the constructor throws. An all-zero GUID opens an
            // empty remote policy.
            var parsedGuid = new Guid(filter.PolicyID);
            if (parsedGuid != Guid.Empty)
            {
                var policy = RemoteRulesSettingsService.GetUnifiedPolicy(parsedGuid);
                policyViewModel = PolicySettingsConverterHelper.ConvertPolicyServiceModelToPolicyViewModel(policy, true);
            }
            else
            {
                policyViewModel = PolicySettingsConverterHelper.GetEmptyPolicyModel(true);
            }
            
            // Link values are applied over the loaded or empty policy. Unlike the local
            // controller, no proxy-authentication flags are set here.
            PolicySettingsConverterHelper.MergeQuickFilters(policyViewModel, filter);

            return this.PartialView("PolicySettings/EditPolicy", policyViewModel);
        }

        /// <summary>
        /// Saves the policy settings
        /// </summary>
        /// <param name="policySettings">The policy settings</param>
        /// <returns>If success then returns success string, else the view content</returns>
        [HttpPost]
        public ActionResult SavePolicySettings(UnifiedPolicySettingsViewModel policySettings)
        {
            // True selects the remote validation rules. Unlike the local save, the access-request
            // flag is not cleared for non-deny actions.
            this.ValidateUnifiedPolicy(policySettings, this.ModelState, true);
            if (this.ModelState.IsValid)
            {
                policySettings.LastModified = DateTime.Now;
                // An empty Id means a new or cloned policy; it gets a fresh Id and starts enabled.
                if (policySettings.Id == Guid.Empty)
                {
                    policySettings.Id = Guid.NewGuid();
                    policySettings.PolicyEnabled = true;
                }
                else
                {
                    // Overriding policy order in settings to match the previous, as it's not a part of edit in UnifiedPolicyViewModel
                    policySettings.Order = RemoteRulesSettingsService.GetUnifiedPolicy(policySettings.Id).Order;
                }

                // The default policy and any other rule type go through different converters.
                // Neither path disables unconfigured panels, as the local save does.
                var policy = policySettings.RuleType == RuleType.Default
                    ? PolicySettingsConverterHelper.ConvertDefaultPolicyViewModelToDefaultPolicyServiceModel(policySettings)
                    : PolicySettingsConverterHelper.ConvertPolicyViewModelToPolicyServiceModel(policySettings);

                RemoteRulesSettingsService.AddOrUpdateUnifiedPolicy(policy);
            }
            else
            {
                // A fixed message replaces whatever panel errors were posted under the empty key,
                // and those originals are cleared next.
                this.AddStateErrorForEnitityOnInvalid(this.ModelState, string.Empty, "ComponentPanelModelError", "You must configure at least one Panel.");
                if (this.ModelState.ContainsKey(string.Empty))
                {
                    this.ModelState[string.Empty].Errors.Clear();
                }

                // The errors are kept for the next request before the form is returned.
                this.TempData["PrevModelState"] = this.ModelState;
                return this.PartialView("PolicySettings/EditPolicy", policySettings);
            }

            // On success the client gets the remote index URL as JSON.
            return this.Json(new JsonNetResult<string>(this.Url.Action("Index", "RemotePolicySettings")));
        }

        /// <summary>
        /// Get the policy summary.
        /// </summary>
        /// <returns>The policy summary.</returns>
        [HttpGet]
        public ActionResult PolicySummary()
        {
            // True tells the shared summary view that it is showing remote policies.
            return this.PartialView("PolicySettings/PolicySummary", true);
        }

        /// <summary>
        /// Gets the policies summary list as a JSON for the data bound grid
        /// </summary>
        /// <returns>The JSON object used for the grid</returns>
        [AjaxOnly]
        [OutputCache(Duration = 0, VaryByParam = "*")]
        public JsonResult GetPoliciesSummary()
        {
            // Uses the same summary conversion as local policies, fed from the remote service.
            var policyList = PolicySettingsConverterHelper.GetPoliciesSummary(RemoteRulesSettingsService.GetAllUnifiedPolicySummary());

            return this.Json(new JsonGridResult<List<PolicySummary>>(policyList), JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Clones a policy based on the policy ID
        /// </summary>
        /// <param name="policyId">The policy ID</param>
        /// <returns>The edit view content with the cloned policy</returns>
        [HttpGet]
        public ActionResult ClonePolicy(Guid policyId)
        {
            var policy = RemoteRulesSettingsService.GetUnifiedPolicy(policyId);
            var clonedPolicy = PolicySettingsConverterHelper.ConvertPolicyServiceModelToPolicyViewModel(policy, true);
            // The empty Id makes the save path create a new enabled policy instead of overwriting
            // the source.
            clonedPolicy.Id = Guid.Empty;
            clonedPolicy.PolicyName = string.Format(Resources.PolicyCloneFor, clonedPolicy.PolicyName);
            this.ViewBag.IsClonedPolicy = true;

            return this.PartialView("PolicySettings/EditPolicy", clonedPolicy);
        }

        /// <summary>
        /// Deletes a policy based on the filter
        /// </summary>
        /// <param name="policyId">The policy ID</param>
        /// <returns>JSON true if succesfull delete, else if default policy or error, then false</returns>
        [AjaxOnly]
        public JsonResult DeletePolicy(Guid policyId)
        {
            // The remote default policy is protected the same way as the local one: the client
            // gets false and nothing is deleted.
            if (!RemoteRulesSettingsService.IsDefaultPolicy(policyId))
            {
                RemoteRulesSettingsService.DeleteUnifiedPolicy(policyId);
                return this.Json(true, JsonRequestBehavior.AllowGet);
            }

            // Should not try to delete default policy!
            return this.Json(false, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Sets the enabled/disabled status for the policy set by policy ID
        /// </summary>
        /// <param name="policyId">The policy ID</param>
        /// <param name="enable">The enalbed/disbaled status flag</param>
        [AjaxOnly]
        public void UpdatePolicyStatus(Guid policyId, bool enable)
        {
            // Status changes to the default policy are ignored without any response.
            if (!RemoteRulesSettingsService.IsDefaultPolicy(policyId))
            {
                RemoteRulesSettingsService.UpdateUnifiedPolicyStatus(policyId, enable);
            }
        }

        /// <summary>
        /// Reorders the policies and saves new orders on the database
        /// </summary>
        /// <param name="orderedPolicyIdList">The policy ID list.Order is set to the order that was sent on the list, in ASC</param>
        /// <returns>Returns successfull JSON</returns>
        [AjaxOnly]
        public JsonResult ReorderPolicies(List<Guid> orderedPolicyIdList)
        {
            // A null list is skipped, and true is returned either way.
            if (orderedPolicyIdList != null)
            {
                RemoteRulesSettingsService.ReorderPolicies(orderedPolicyIdList);
            }

            return this.Json(true);
        }

        #region Private Methods

        /// <summary>
        /// Adds an errors to the dictionary if model is invalid
        /// </summary>
        /// <param name="modelState">The model state</param>
        /// <param name="entitiyName">String empty for model name</param>
        /// <param name="errorKey">the key of error to add</param>
        /// <param name="errorMessage">the error to add to the dictionary</param>
        private void AddStateErrorForEnitityOnInvalid(ModelStateDictionary modelState, string entitiyName, string errorKey, string errorMessage)
        {
            // Adds the error only when the given entity key already holds at least one error. It
            // checks the controller's ModelState, not the modelState argument.
            if (this.ModelState.ContainsKey(entitiyName) && this.ModelState[entitiyName].Errors.Count() >= 1)
            {
                this.ModelState.AddModelError(errorKey, errorMessage);
            }
        }

        /// <summary>
        /// Get the basic policy settings information.
        /// </summary>
        /// <returns>The Policy settings.</returns>
        private PolicySettingsConfig GetBasePolicySettingsConfig()
        {
            // Unlike the local config, ShowListPolicyEditTutorial is not set here.
            // IsPoliciesListEmpty is true when no remote rule exists.
            var model = new PolicySettingsConfig
            {
                IsPoliciesListEmpty = RemoteRulesSettingsService.GetRulesInfo().Count() == 0,
                IsRemote = true
            };

            return model;
        }
        #endregion
    }
}
