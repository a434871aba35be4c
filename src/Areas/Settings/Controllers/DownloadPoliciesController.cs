/*
 * Manages download policies in the settings area: listing them, reordering, enabling or removing
 * them over AJAX, and editing one on a form. The edit GET builds a fresh view model for
 * Guid.Empty, with every known file type allowed and default notification messages. For any other
 * id it copies the stored policy. The POST validates, copies the model back into the service type
 * and saves, then returns to the list on success. Both edit actions rebuild the file type
 * categories in ViewBag from the model's own entity list, so the form shows each type's chosen
 * action even after a failed post.
 */
using LANDETRO.WebMonitor.UI.Areas.Settings.Models;
using LANDETRO.WebMonitor.UI.Helpers;
using LANDETRO.WebMonitor.UI.Infrastructure;
using ControllerBase = LANDETRO.WebMonitor.UI.Infrastructure.ControllerBase;
using LANDETRO.WebMonitor.UI.Models;
using LANDETRO.WebMonitor.UI.Services;
using LANDETRO.WebMonitor.UI.Services.PolicySettings;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;

namespace LANDETRO.WebMonitor.UI.Areas.Settings.Controllers
{
    [ViewSettingsAuthorize]
    public class DownloadPoliciesController : ControllerBase
    {
        public ActionResult Index()
        {
            // Each stored policy becomes a list row. The description shown is computed from
            // ApplyPolicyTo, not taken from stored text, and Order is carried along; the Select
            // runs when the view enumerates it.
            var policies =
                PolicySettingsService
                    .GetPolicies(PolicySettingType.DownloadPolicies)
                    .Select(
                        dcp => new Models.Policy
                            {
                                Id = dcp.ID,
                                IsDefault = dcp.Default,
                                PolicyDescription = Converter.ComputeInternetPolicyDescription(dcp.ApplyPolicyTo),
                                PolicyEnabled =  dcp.Enabled,
                                PolicyName = dcp.Name,
                                Order = dcp.Order
                            });

            return View(policies);
        }

        [AjaxOnly]
        public void SaveDCPoliciesOrder(IEnumerable<Guid> policyIds, IEnumerable<int> order)
        {
            // Both sequences go to ReorderPolicies unchanged; how ids and positions are matched is
            // decided there.
            PolicySettingsService.ReorderPolicies(PolicySettingType.DownloadPolicies, policyIds, order);
        }

        [AjaxOnly]
        public void UpdateDCPolicyStatus(Guid policyId, bool enabled)
        {
            // Sets the enabled flag of a single policy. Like the other void AJAX actions, it
            // returns an empty response.
            PolicySettingsService.ChangePolicyState(PolicySettingType.DownloadPolicies, policyId, enabled);
        }

        [AjaxOnly]
        public void RemoveDCPolicy(Guid policyId)
        {
            PolicySettingsService.RemovePolicy(PolicySettingType.DownloadPolicies, policyId);
        }

        [HttpGet]
        public ActionResult DownloadPolicy(Guid policyId)
        {
            DownloadPolicy model = null;
            // Guid.Empty means a new policy. Its entity list starts with every file type from
            // every category, each set to Allow, and its custom list starts empty.
            if (policyId == Guid.Empty)
            {
                model = new DownloadPolicy
                {
                    Id = policyId,
                    PolicyEnabled = true,
                    NotifyAdministratorsMessage = Resources.Resources.DCPolicyAdminMessage,
                    NotifyBreacherMessage = Resources.Resources.DCPolicyBreacherMessage,
                    EntityPolicyList = PolicySettingsService.GetFileTypeCategories().SelectMany(ftc => ftc.FileTypes.Select(ft => new FileType
                        {
                            ContentType = ft.ContentType,
                            Description = ft.Description,
                            ID = ft.ID,
                            Name = ft.Name,
                            PolicyAction = PolicyActionType.Allow
                        })).ToList(),
                    CustomEntityPolicyList = new List<CustomDownloadPolicyEntity>()
                };
                
            }
            else
            {
                // An existing policy is copied field by field, and both entity lists are
                // materialized with ToList.
                var policy = PolicySettingsService.GetDownloadControlPolicy(policyId);
                model = new DownloadPolicy
                {
                    ApplyPolicyTo = policy.ApplyPolicyTo,
                    CustomEntityPolicyList =
                        policy.CustomEntityPolicyList.Select(
                            cepl =>
                            new CustomDownloadPolicyEntity
                            {
                                ContentType = cepl.ContentType,
                                Description = cepl.Description,
                                PolicyAction = cepl.PolicyAction
                            }).ToList(),
                    EntityPolicyList =
                        policy.EntityPolicyList.Select(
                            epl =>
                            new FileType
                            {
                                ContentType = epl.ContentType,
                                Description = epl.Description,
                                ID = epl.ID,
                                Name = epl.Name,
                                PolicyAction = epl.PolicyAction
                            }).ToList(),
                    Id = policy.ID,
                    IsDefault = policy.Default,
                    NotifyAdministrators = policy.NotifyAdministrators,
                    NotifyAdministratorsEmails = policy.NotifyAdministratorsEmails,
                    NotifyAdministratorsMessage = policy.NotifyAdministratorsMessage,
                    NotifyBreacher = policy.NotifyBreacher,
                    NotifyBreacherMessage = policy.NotifyBreacherMessage,
                    PolicyEnabled = policy.Enabled,
                    PolicyName = policy.Name
                };
            }

            // Categories take each file type's action from the model's entity list; for a new
            // policy that is Allow for every type.
            ViewBag.FileCategories = GetFileTypeCategories(model.EntityPolicyList);

            // Prevent getting cached version of the page (and losing the user choices)
            Response.Cache.SetNoStore();

            return View(model);
        }

        [HttpPost, ValidateAntiForgeryToken]
        public ActionResult DownloadPolicy(DownloadPolicy downloadPolicy)
        {
            // The Id entry is removed after validation, so any error recorded for Id can't make
            // ModelState invalid.
            ValidateInternetPolicy(downloadPolicy, ModelState, false);
            ModelState.Remove("Id");

            if (ModelState.IsValid)
            {
                // Null lists from a post without entries become empty sequences. The others are
                // passed as deferred Select results, so the mapping runs when the service
                // enumerates them.
                var policy = new UI.Services.Models.DownloadPolicy
                {
                    ApplyPolicyTo = downloadPolicy.ApplyPolicyTo,
                    CustomEntityPolicyList =
                        downloadPolicy.CustomEntityPolicyList == null
                            ? Enumerable.Empty
                                  <UI.Services.Models.CustomDownloadPolicyEntity>()
                            : downloadPolicy.CustomEntityPolicyList.Select(
                                cepl => 
                                    new UI.Services.Models.CustomDownloadPolicyEntity
                                    {
                                        ContentType = cepl.ContentType,
                                        Description = cepl.Description,
                                        PolicyAction = cepl.PolicyAction
                                    }),
                    Default = downloadPolicy.IsDefault,
                    Description = downloadPolicy.PolicyDescription,
                    Enabled = downloadPolicy.PolicyEnabled,
                    EntityPolicyList =
                        downloadPolicy.EntityPolicyList == null
                            ? Enumerable.Empty
                                  <UI.Services.Models.FileType>()

                            : downloadPolicy.EntityPolicyList.Select(
                                epl => new UI.Services.Models.FileType
                                {
                                    ContentType = epl.ContentType,
                                    Description = epl.Description,
                                    ID = epl.ID,
                                    Name = epl.Name,
                                    PolicyAction = epl.PolicyAction
                                }),
                    ID = downloadPolicy.Id,
                    Name = downloadPolicy.PolicyName,
                    NotifyAdministrators = downloadPolicy.NotifyAdministrators,
                    NotifyAdministratorsEmails = downloadPolicy.NotifyAdministratorsEmails,
                    NotifyAdministratorsMessage = downloadPolicy.NotifyAdministratorsMessage,
                    NotifyBreacher = downloadPolicy.NotifyBreacher,
                    NotifyBreacherMessage = downloadPolicy.NotifyBreacherMessage
                };

                try
                {
                    // If the save throws, the error is handled and the form is shown again with
                    // the posted values and rebuilt categories.
                    PolicySettingsService.UpdateDowloadControlPolicy(policy);
                }
                catch (Exception e)
                {
                    HandleSettingsException(e);

                    ViewBag.FileCategories = GetFileTypeCategories(downloadPolicy.EntityPolicyList);
                
                    return View(downloadPolicy);   
                }

                // Redirecting to the list shows the saved policy among the others.
                return RedirectToAction("Index");
            }

            // Invalid post: the categories are rebuilt from the posted list, so the user's choices
            // survive the round trip.
            ViewBag.FileCategories = GetFileTypeCategories(downloadPolicy.EntityPolicyList);

            Response.Cache.SetNoStore();

            return View(downloadPolicy);
        }

        /// <summary>
        /// Builds the category tree for the view from the service's categories. A file type found
        /// by ID in entityPolicyList keeps that action, and any other is shown as Block. For
        /// example, if the list holds ID 5 as Allow, type 5 shows Allow and an absent type 7 shows
        /// Block. Both Select calls are deferred, so this mapping and the Any-then-First lookup run
        /// when the view enumerates the result.
        /// </summary>
        private IEnumerable<FileTypeCategory> GetFileTypeCategories(IEnumerable<FileType> entityPolicyList)
        {
            // A null list becomes an empty one so the lookups below can run, which leaves every
            // type at Block.
            entityPolicyList = entityPolicyList ?? Enumerable.Empty<UI.Areas.Settings.Models.FileType>();

            var categories = PolicySettingsService
                .GetFileTypeCategories()
                .Select(ftc => new FileTypeCategory
                {
                    ID = ftc.ID,
                    Name = ftc.Name,
                    FileTypes = ftc.FileTypes.Select(
                        ft => new UI.Areas.Settings.Models.FileType
                        {
                            ContentType = ft.ContentType,
                            Description = ft.Description,
                            ID = ft.ID,
                            Name = ft.Name,
                            PolicyAction =
                                entityPolicyList.Any(e => e.ID == ft.ID)
                                ? entityPolicyList.First(e => e.ID == ft.ID).PolicyAction
                                : PolicyActionType.Block
                        })
                });

            return categories;
        }
    }
}
