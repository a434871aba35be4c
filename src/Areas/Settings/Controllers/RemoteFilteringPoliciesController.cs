/*
 * Backs the remote filtering policy settings pages: a list page, three ajax actions that reorder,
 * enable or disable, and remove policies, and a GET/POST pair that edits one policy in the shared
 * "FilteringPolicy" view. Each service call passes PolicySettingType.RemoteFiltering, so these
 * actions reach only that policy type. The GET maps a stored policy into the UI model, or builds a
 * default one for Guid.Empty. The POST validates the model, maps it back and saves it, and
 * redirects to Index only when the save succeeds. Every path that renders the edit view first sets
 * ViewBag.CategoryGroups from the model's category subtypes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using LANDETRO.WebMonitor.UI.Areas.Settings.Models;
using LANDETRO.WebMonitor.UI.Common;
using LANDETRO.WebMonitor.UI.Helpers;
using LANDETRO.WebMonitor.UI.Infrastructure;
using ControllerBase = LANDETRO.WebMonitor.UI.Infrastructure.ControllerBase;
using LANDETRO.WebMonitor.UI.Services.PolicySettings;

using Model = LANDETRO.WebMonitor.UI.Services.Models;

namespace LANDETRO.WebMonitor.UI.Areas.Settings.Controllers
{
    /// <summary>
    /// The attribute is applied at class level, so its check guards every action here, including
    /// the ajax ones.
    /// </summary>
    [ViewSettingsAuthorize]
    public class RemoteFilteringPoliciesController : ControllerBase
    {
        public ActionResult Index()
        {
            // GetPolicies is called at once, but the Select projection is deferred: it runs when
            // the view enumerates the model, and runs again on any further enumeration. The list
            // row keeps only summary fields, and its description is derived from ApplyPolicyTo.
            var model = from rfp in PolicySettingsService.GetPolicies(PolicySettingType.RemoteFiltering)
                        select new Policy
                               {
                                   Id = rfp.ID,
                                   IsDefault = rfp.Default,
                                   PolicyDescription = Converter.ComputeInternetPolicyDescription(rfp.ApplyPolicyTo),
                                   PolicyEnabled = rfp.Enabled,
                                   PolicyName = rfp.Name,
                                   Order = rfp.Order
                               };

            return View(model);
        }

        /// <summary>
        /// Both sequences go to the service as passed. A void action makes MVC send an empty
        /// response, so the ajax caller gets no data back.
        /// </summary>
        [AjaxOnly]
        public void SaveRemoteFilteringPoliciesOrder(IEnumerable<Guid> policyIds, IEnumerable<Int32> order)
        {
            PolicySettingsService.ReorderPolicies(PolicySettingType.RemoteFiltering, policyIds, order);
        }

        [AjaxOnly]
        public void UpdateRemoteFilteringPolicyStatus(Guid policyId, Boolean enabled)
        {
            PolicySettingsService.ChangePolicyState(PolicySettingType.RemoteFiltering, policyId, enabled);
        }

        [AjaxOnly]
        public void RemoveRemoteFilteringPolicy(Guid policyId)
        {
            PolicySettingsService.RemovePolicy(PolicySettingType.RemoteFiltering, policyId);
        }

        [HttpGet]
        public ActionResult RemoteFilteringPolicy(Guid policyId)
        {
            // Guid.Empty marks a new policy. It is enabled, uses the default schedule and a
            // reputation index of 40, and starts with every website category set to Allow. Its Id
            // stays Guid.Empty and IsDefault stays false.
            if (policyId == Guid.Empty)
            {
                var emptyRemoteFilteringPolicyModel = new RemoteFilteringPolicy
                {
                    Id = policyId,
                    Schedule = Constants.DefaultSchedule,
                    PolicyEnabled = true,
                    FilterOnReputationIndex = 40,
                    CategorySubTypes = PolicySettingsService.GetWebsiteCategories().Select(c =>
                        new CategorySubType
                        {
                            CategoryTypeAction = Models.CategoryTypeAction.Allow,
                            ID = c.ID,
                            Name = c.Name
                        }).ToList()
                };
 
     
                ViewBag.CategoryGroups = GetWebsiteContentCategories(emptyRemoteFilteringPolicyModel.CategorySubTypes);
               
                return View("FilteringPolicy",emptyRemoteFilteringPolicyModel);
            }

            // An existing policy is loaded and copied field by field. Its subtypes are copied into
            // new UI objects and materialized with ToList.
            var remoteFilteringPolicy = PolicySettingsService.GetRemoteFilteringPolicy(policyId);

            var model = new RemoteFilteringPolicy
            {
                Id = remoteFilteringPolicy.ID,
                IsDefault = remoteFilteringPolicy.Default,
                ApplyPolicyTo = remoteFilteringPolicy.ApplyPolicyTo,
                PolicyEnabled = remoteFilteringPolicy.Enabled,
                CategorySubTypes = remoteFilteringPolicy.CategorySubTypes.Select(st => new CategorySubType
                {
                    CategoryTypeAction = st.CategoryTypeAction,
                    ID = st.ID,
                    Name = st.Name
                }).ToList(),
                PolicyName = remoteFilteringPolicy.Name,
                Order = remoteFilteringPolicy.Order,
                ExcludedSites = remoteFilteringPolicy.ExcludedSites,
                FilterOnReputation = remoteFilteringPolicy.FilterOnReputation,
                FilterOnReputationIndex = remoteFilteringPolicy.FilterOnReputationIndex,
                IncludedSites = remoteFilteringPolicy.IncludedSites,
                Schedule = remoteFilteringPolicy.Schedule
            };

            ViewBag.CategoryGroups = GetWebsiteContentCategories(model.CategorySubTypes);

            return View("FilteringPolicy",model);
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult RemoteFilteringPolicy(RemoteFilteringPolicy remoteFilteringPolicy)
        {
            // Validation runs before the removals below, so anything that binding or these helpers
            // recorded under the removed keys is discarded.
            ValidateInternetPolicy(remoteFilteringPolicy, ModelState, true);
            ValidatePolicySchedule(remoteFilteringPolicy.Schedule, ModelState);

            // With reputation filtering off, index errors no longer block saving. The posted index
            // is still copied to the saved policy.
            if (!remoteFilteringPolicy.FilterOnReputation)
            {
                ModelState.Remove("FilterOnReputationIndex");
            }

            // This drops any error recorded under Id. The bound value, which is Guid.Empty for a
            // new policy, is still sent to the service as ID.
            ModelState.Remove("Id");

            if (ModelState.IsValid)
            {
                // A null CategorySubTypes, as when the form posts no category fields, becomes an
                // empty list, so the service never receives null for it.
                Model.RemoteFilteringPolicy policyModel = new Model.RemoteFilteringPolicy
                {
                    ApplyPolicyTo = remoteFilteringPolicy.ApplyPolicyTo,
                    CategorySubTypes = remoteFilteringPolicy.CategorySubTypes == null ? new List<Model.CategorySubType>() :
                        remoteFilteringPolicy.CategorySubTypes.Select(c => new Model.CategorySubType
                        {
                            CategoryTypeAction = c.CategoryTypeAction,
                            Name = c.Name,
                            ID = c.ID
                        }).ToList(),
                    Default = remoteFilteringPolicy.IsDefault,
                    Enabled = remoteFilteringPolicy.PolicyEnabled,
                    ExcludedSites = remoteFilteringPolicy.ExcludedSites,
                    IncludedSites = remoteFilteringPolicy.IncludedSites,
                    FilterOnReputation = remoteFilteringPolicy.FilterOnReputation,
                    FilterOnReputationIndex = remoteFilteringPolicy.FilterOnReputationIndex,
                    ID = remoteFilteringPolicy.Id,
                    Name = remoteFilteringPolicy.PolicyName,
                    Order = remoteFilteringPolicy.Order,
                    Schedule = remoteFilteringPolicy.Schedule
                };

                // On any exception the helper handles it, and the posted model is rendered again
                // with its category groups rebuilt. Index is reached only after a successful save.
                try
                {
                    PolicySettingsService.UpdateRemoteFilteringPolicy(policyModel);
                }
                catch (Exception e)
                {
                    HandleSettingsException(e);
                    ViewBag.CategoryGroups = GetWebsiteContentCategories(remoteFilteringPolicy.CategorySubTypes);
                    return View("FilteringPolicy",remoteFilteringPolicy);
                }

                return RedirectToAction("Index");
            }

            // Invalid input renders the form again with the posted values and the ModelState
            // errors.
            ViewBag.CategoryGroups = GetWebsiteContentCategories(remoteFilteringPolicy.CategorySubTypes);

            return View("FilteringPolicy",remoteFilteringPolicy);
        }
    }
}
