/*
 * Serves the security-policy settings pages and their Ajax endpoints. Each GET action reads
 * current settings from PolicySettingsService and EngineStatusService, maps them onto UI models
 * and puts the engine flags into ViewBag. Each POST action adds its own checks to ModelState and
 * saves through the service. On success it redirects to Index; if the service throws,
 * HandleSettingsException is called and the same view is shown again. Every path that shows the
 * virus-scanning view again must fill the same ViewBag keys, or the view loses its category and
 * engine data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;

using LANDETRO.WebMonitor.UI.Areas.Settings.Models;
using LANDETRO.WebMonitor.UI.Common.Extensions;
using LANDETRO.WebMonitor.UI.Infrastructure;
using ControllerBase = LANDETRO.WebMonitor.UI.Infrastructure.ControllerBase;
using LANDETRO.WebMonitor.UI.Models;
using LANDETRO.WebMonitor.UI.Services.Models;
using STC = LANDETRO.WebMonitor.UI.Services.PolicySettings;
using LANDETRO.WebMonitor.UI.Helpers;
using LANDETRO.WebMonitor.UI.Services;


namespace LANDETRO.WebMonitor.UI.Areas.Settings.Controllers
{
	/// <summary>
	/// A filter attribute on the class applies to every action below, including the Ajax endpoints
	/// that change state.
	/// </summary>
	[ViewSettingsAuthorize]
	public class SecurityPoliciesController : ControllerBase
	{
		// GET: /Settings/SecurityPolicies/
		public ActionResult Index()
		{
			// Maps each stored security policy to the list row model; the description shown for a
			// row is computed from the policy's ApplyPolicyTo value, not read from stored text.
			var securityPolicies = from vsp in PolicySettingsService.GetPolicies(STC.PolicySettingType.SecurityPolicy)
								   select new Models.Policy()
								   {
									   Id = vsp.ID,
									   IsDefault = vsp.Default,
									   PolicyDescription = Converter.ComputeInternetPolicyDescription(vsp.ApplyPolicyTo),
									   PolicyEnabled = vsp.Enabled,
									   PolicyName = vsp.Name,
									   Order = vsp.Order
								   };

			// These ViewBag keys are what the Index view reads; the edit view below uses different
			// names for the licence flags (no "Is" prefix), so a rename must be matched in the
			// view that uses it.
			ViewBag.AntiphishingState = PolicySettingsService.GetAntiphishingState();
			ViewBag.ThreatTrackState = PolicySettingsService.GetThreatTrackState();
			ViewBag.BitDefenderState = PolicySettingsService.GetAVState(STC.AntivirusEngine.BitDefender);
			ViewBag.VipreState = PolicySettingsService.GetAVState(STC.AntivirusEngine.Vipre);
			ViewBag.KasperskyState = PolicySettingsService.GetAVState(STC.AntivirusEngine.Kaspersky);

			ViewBag.IsBitDefenderNotLicensed = EngineStatusService.GetIsEngineNotLicensed(EngineStatusType.BitDefender);
			ViewBag.IsVipreNotLicensed = EngineStatusService.GetIsEngineNotLicensed(EngineStatusType.Vipre);
			ViewBag.IsKasperskyNotLicensed = EngineStatusService.GetIsEngineNotLicensed(EngineStatusType.Kaspersky);

			// Sends Cache-Control no-store, so returning to the page fetches current states
			// instead of a stored copy made before any Ajax toggle.
			Response.Cache.SetNoStore();

			return View(securityPolicies);

		}

		/// <summary>
		/// The two sequences are passed unchanged to the service, which does the pairing; the
		/// controller checks neither their lengths nor duplicate ids.
		/// </summary>
		[AjaxOnly]
		public void SaveVSPoliciesOrder(IEnumerable<Guid> policyIds, IEnumerable<int> order)
		{
			PolicySettingsService.ReorderPolicies(STC.PolicySettingType.SecurityPolicy, policyIds, order);
		}

		/// <summary>
		/// Writes only the enabled flag of one policy; the rest of the policy is left to the
		/// service.
		/// </summary>
		[AjaxOnly]
		public void UpdateVSPolicyStatus(Guid policyId, bool enabled)
		{
			PolicySettingsService.ChangePolicyState(STC.PolicySettingType.SecurityPolicy, policyId, enabled);
		}

		/// <summary>
		/// Removes a policy by id; what happens for an unknown id is decided by the service.
		/// </summary>
		[AjaxOnly]
		public void RemoveVSPolicy(Guid policyId)
		{
			PolicySettingsService.RemovePolicy(STC.PolicySettingType.SecurityPolicy, policyId);
		}

		/// <summary>
		/// The five toggle endpoints each write one on/off flag, and Index reads these flags back
		/// into ViewBag.
		/// </summary>
		[AjaxOnly]
		public void UpdateAntiPhishingStatus(bool status)
		{
			PolicySettingsService.SetAntiphishingState(status);
		}

		[AjaxOnly]
		public void UpdateThreatTrackStatus(bool status)
		{
			PolicySettingsService.SetThreatTrackState(status);
		}

		[AjaxOnly]
		public void UpdateBitDefenderStatus(bool status)
		{
			PolicySettingsService.SetAVState(STC.AntivirusEngine.BitDefender, status);
		}

		[AjaxOnly]
		public void UpdateVipreStatus(bool status)
		{
			PolicySettingsService.SetAVState(STC.AntivirusEngine.Vipre, status);
		}

		[AjaxOnly]
		public void UpdateKasperskyStatus(bool status)
		{
			PolicySettingsService.SetAVState(STC.AntivirusEngine.Kaspersky, status);
		}

		/// <summary>
		/// A policyId of Guid.Empty means a new policy; any other id loads an existing one from the
		/// service.
		/// </summary>
		[HttpGet]
		public ActionResult VirusScanningPolicy(Guid policyId)
		{
			Models.VirusScanningPolicy virusScanningPolicy;

			if (policyId == Guid.Empty)
			{

				// The new-policy template is enabled and carries the default notification texts;
				// the file-type list flattens every category, so 2 categories with 3 and 4 types
				// give 7 entries, each set to Allow.
				virusScanningPolicy = new Models.VirusScanningPolicy()
				{
					Id = policyId,
					PolicyEnabled = true,
					NotifyAdministratorsMessage = Resources.Resources.VSPolicyAdminMessage,
					NotifyBreacherMessage = Resources.Resources.VSPolicyBreacherMessage,
					CustomEntityPolicyList = new List<Models.CustomSecurityPolicyEntity>(),
					//Add all possible file types, set to "Allow" action.
					EntityPolicyList = PolicySettingsService.GetFileTypeCategories().SelectMany(ftc => ftc.FileTypes.Select(ft => new Models.FileType()
																					   {
																						   ContentType = ft.ContentType,
																						   Description = ft.Description,
																						   ID = ft.ID,
																						   Name = ft.Name,
																						   PolicyAction = PolicyActionType.Allow
																					   })).ToList()
				};

			}
			else
			{
				// Loads the stored policy and copies it field by field into the UI model.
				var vsPolicyFromService = PolicySettingsService.GetVirusScannigPolicy(policyId);

				virusScanningPolicy =
					new Models.VirusScanningPolicy()
					{
						ApplyPolicyTo = vsPolicyFromService.ApplyPolicyTo,
						CustomEntityPolicyList =
							(from cepl in vsPolicyFromService.CustomEntityPolicyList
							 select new Models.CustomSecurityPolicyEntity()
							 {
								 // Custom entries have no ID or Name, so they are copied by
								 // content type and description only.
								 IsScanned = cepl.IsScanned,
								 ShowDownloadWindow = cepl.ShowDownloadWindow,
								 ContentType = cepl.ContentType,
								 Description = cepl.Description,
								 PolicyAction = cepl.PolicyAction
							 }).ToList(),
						EntityPolicyList =
							(from epl in vsPolicyFromService.EntityPolicyList
							 select new Models.FileType()
							 {
								 // The stored ShowDownloadWindow flag becomes ProgressWindow here;
								 // the POST action maps it back the other way.
								 ContentType = epl.ContentType,
								 Description = epl.Description,
								 ID = epl.ID,
								 Name = epl.Name,
								 IsScanned = epl.IsScanned,
								 ProgressWindow = epl.ShowDownloadWindow,
								 PolicyAction = epl.PolicyAction
							 }).ToList(),
						Id = vsPolicyFromService.ID,
						IsDefault = vsPolicyFromService.Default,
						NotifyAdministrators = vsPolicyFromService.NotifyAdministrators,
						NotifyAdministratorsEmails = vsPolicyFromService.NotifyAdministratorsEmails,
						NotifyAdministratorsMessage = vsPolicyFromService.NotifyAdministratorsMessage,
						NotifyBreacher = vsPolicyFromService.NotifyBreacher,
						NotifyBreacherMessage = vsPolicyFromService.NotifyBreacherMessage,
						PolicyEnabled = vsPolicyFromService.Enabled,
						PolicyName = vsPolicyFromService.Name,
						UseBitDefender = vsPolicyFromService.UseBitDefender,
						//we cannot use Kaspersky is not licensed
						UseKaspersky = (vsPolicyFromService.UseKaspersky && !EngineStatusService.GetIsEngineNotLicensed(EngineStatusType.Kaspersky)),
						UseVipre = vsPolicyFromService.UseVipre
					};
			}

			Response.Cache.SetNoStore();

			// Merges this policy's per-type settings into the full category tree from the service,
			// so the view lists every known file type.
			ViewBag.FileCategories = GetFileTypeCategories(virusScanningPolicy.EntityPolicyList);
			ViewBag.BitDefenderState = PolicySettingsService.GetAVState(STC.AntivirusEngine.BitDefender);
			ViewBag.VipreState = PolicySettingsService.GetAVState(STC.AntivirusEngine.Vipre);
			ViewBag.KasperskyState = PolicySettingsService.GetAVState(STC.AntivirusEngine.Kaspersky);

			ViewBag.BitDefenderNotLicensed = EngineStatusService.GetIsEngineNotLicensed(EngineStatusType.BitDefender);
			ViewBag.VipreNotLicensed = EngineStatusService.GetIsEngineNotLicensed(EngineStatusType.Vipre);
			ViewBag.KasperskyNotLicensed = EngineStatusService.GetIsEngineNotLicensed(EngineStatusType.Kaspersky);

			return View(virusScanningPolicy);

		}

		[HttpPost]
		[ValidateAntiForgeryToken]
		public ActionResult VirusScanningPolicy(Models.VirusScanningPolicy virusScanningPolicy)
		{
			// Shared policy checks from the base controller run first; the rules below add their
			// errors to the same ModelState.
			ValidateInternetPolicy(virusScanningPolicy, ModelState, false);

			// If any standard file type is both scanned and not set to Allow, at least one engine
			// must be selected. Example: one type set to Block with IsScanned true and all three
			// Use flags false gives an error on EntityPolicyList.
			if (virusScanningPolicy.EntityPolicyList != null &&
				virusScanningPolicy.EntityPolicyList.Any(epl => (epl.PolicyAction != PolicyActionType.Allow) && epl.IsScanned) &&
				(!virusScanningPolicy.UseBitDefender && !virusScanningPolicy.UseKaspersky && !virusScanningPolicy.UseVipre))
			{
				ModelState.AddModelError("EntityPolicyList", Resources.Resources.AVActiveEngineRequired);
			}
			else if (virusScanningPolicy.CustomEntityPolicyList != null)
			{
				// Custom entries are checked only when the first rule did not fire, and IsScanned
				// is not considered, so any non-Allow custom entry needs an engine.
				if (virusScanningPolicy.CustomEntityPolicyList.Any(epl => epl.PolicyAction != PolicyActionType.Allow) &&
					(!virusScanningPolicy.UseBitDefender && !virusScanningPolicy.UseKaspersky && !virusScanningPolicy.UseVipre))
					ModelState.AddModelError("CustomEntityPolicyList", Resources.Resources.AVActiveEngineRequired);
			}


			// Discards any binding or validation error recorded for Id, so Id never blocks a save;
			// a new policy posts Guid.Empty here.
			ModelState.Remove("Id");

			if (ModelState.IsValid)
			{
				// Maps the posted model back to the service model; a null list becomes an empty
				// sequence so the service never gets null.
				Services.Models.VirusScanningPolicy virusScanningPolicySettingsModel = new Services.Models.VirusScanningPolicy()
				{
					ApplyPolicyTo = virusScanningPolicy.ApplyPolicyTo,
					CustomEntityPolicyList = virusScanningPolicy.CustomEntityPolicyList == null ? Enumerable.Empty<Services.Models.CustomSecurityPolicyEntity>() :
														 (from cesp in virusScanningPolicy.CustomEntityPolicyList
														  select new Services.Models.CustomSecurityPolicyEntity()
														  {
															  ContentType = cesp.ContentType,
															  Description = cesp.Description,
															  IsScanned = cesp.IsScanned,
															  PolicyAction = cesp.PolicyAction,
															  ShowDownloadWindow = cesp.ShowDownloadWindow
														  }),
					Default = virusScanningPolicy.IsDefault,
					Description = virusScanningPolicy.PolicyDescription,
					Enabled = virusScanningPolicy.PolicyEnabled,
					EntityPolicyList = virusScanningPolicy.EntityPolicyList == null ? Enumerable.Empty<Services.Models.FileType>() :
													 (from epl in virusScanningPolicy.EntityPolicyList
													  select new Services.Models.FileType()
													  {
														  ContentType = epl.ContentType,
														  Description = epl.Description,
														  ID = epl.ID,
														  IsScanned = epl.IsScanned,
														  Name = epl.Name,
														  PolicyAction = epl.PolicyAction,
														  ShowDownloadWindow = epl.ProgressWindow
													  }),
					ID = virusScanningPolicy.Id,
					Name = virusScanningPolicy.PolicyName,
					NotifyAdministrators = virusScanningPolicy.NotifyAdministrators,
					NotifyAdministratorsEmails = virusScanningPolicy.NotifyAdministratorsEmails,
					NotifyAdministratorsMessage = virusScanningPolicy.NotifyAdministratorsMessage,
					NotifyBreacher = virusScanningPolicy.NotifyBreacher,
					NotifyBreacherMessage = virusScanningPolicy.NotifyBreacherMessage,
					UseBitDefender = virusScanningPolicy.UseBitDefender,
					UseKaspersky = virusScanningPolicy.UseKaspersky,
					UseVipre = virusScanningPolicy.UseVipre
				};

				// Only the service call is guarded; the mapping above runs before it.
				try
				{
					PolicySettingsService.UpdateVirusScanningPolicy(virusScanningPolicySettingsModel);
				}
				catch (Exception ex)
				{
					HandleSettingsException(ex);

					// The catch path shows the view again, so it fills the same ViewBag keys as
					// the GET action.
					ViewBag.FileCategories = GetFileTypeCategories(virusScanningPolicy.EntityPolicyList);
					ViewBag.BitDefenderState = PolicySettingsService.GetAVState(STC.AntivirusEngine.BitDefender);
					ViewBag.VipreState = PolicySettingsService.GetAVState(STC.AntivirusEngine.Vipre);
					ViewBag.KasperskyState = PolicySettingsService.GetAVState(STC.AntivirusEngine.Kaspersky);

					ViewBag.BitDefenderNotLicensed = EngineStatusService.GetIsEngineNotLicensed(EngineStatusType.BitDefender);
					ViewBag.VipreNotLicensed = EngineStatusService.GetIsEngineNotLicensed(EngineStatusType.Vipre);
					ViewBag.KasperskyNotLicensed = EngineStatusService.GetIsEngineNotLicensed(EngineStatusType.Kaspersky);

					return View(virusScanningPolicy);
				}

				// Redirecting after a successful save keeps a browser refresh from posting the
				// form again.
				return RedirectToAction("Index");
			}

			// Reached when validation failed; the ViewBag keys are filled the same way as in the
			// GET action and the catch block, so any new key must be added in all three places.
			ViewBag.FileCategories = GetFileTypeCategories(virusScanningPolicy.EntityPolicyList);
			ViewBag.BitDefenderState = PolicySettingsService.GetAVState(STC.AntivirusEngine.BitDefender);
			ViewBag.VipreState = PolicySettingsService.GetAVState(STC.AntivirusEngine.Vipre);
			ViewBag.KasperskyState = PolicySettingsService.GetAVState(STC.AntivirusEngine.Kaspersky);

			ViewBag.BitDefenderNotLicensed = EngineStatusService.GetIsEngineNotLicensed(EngineStatusType.BitDefender);
			ViewBag.VipreNotLicensed = EngineStatusService.GetIsEngineNotLicensed(EngineStatusType.Vipre);
			ViewBag.KasperskyNotLicensed = EngineStatusService.GetIsEngineNotLicensed(EngineStatusType.Kaspersky);

			Response.Cache.SetNoStore();

			return View(virusScanningPolicy);
		}

		[HttpGet]
		public ActionResult KasperskySecurityDetails()
		{
			// Copies the three trigger flags from the service model to the view model under
			// shorter names.
			var kasperskySettings = PolicySettingsService.GetKasperskySecurityDetails();

			var model = new KasperskySecurityDetails
			{
				IsCorruptedTriggerEnabled = kasperskySettings.IsTriggerActionForCorruptedFilesEnabled,
				IsHiddenTriggerEnabled = kasperskySettings.IsTriggerActionForHiddenFilesEnabled,
				IsSuspiciousTriggerEnabled = kasperskySettings.IsTriggerActionForSuspiciousFilesEnabled
			};

			return View(model);
		}

		[HttpPost]
		[ValidateAntiForgeryToken]
		public ActionResult KasperskySecurityDetails(KasperskySecurityDetails kasperskySecurityDetails)
		{
			// No checks beyond model binding and data annotations are made on these three flags.
			if (ModelState.IsValid)
			{
				try
				{
					PolicySettingsService.SetKasperskySecurityDetails(new AntivirusScanningEngineOptions
					{
						IsTriggerActionForCorruptedFilesEnabled = kasperskySecurityDetails.IsCorruptedTriggerEnabled,
						IsTriggerActionForHiddenFilesEnabled = kasperskySecurityDetails.IsHiddenTriggerEnabled,
						IsTriggerActionForSuspiciousFilesEnabled = kasperskySecurityDetails.IsSuspiciousTriggerEnabled
					});
				}
				catch (Exception ex)
				{
					HandleSettingsException(ex);
					return View(kasperskySecurityDetails);
				}

				return RedirectToAction("Index");
			}

			return View(kasperskySecurityDetails);
		}

		[HttpGet]
		public ActionResult AntiPhishingSecurityDetails()
		{
			// The service's NotifyUsers and UserMessage become the breacher fields of the shared
			// notification view model.
			var apNotifications = PolicySettingsService.GetAntiphishingNotifications();

			SecurityNotifications notifications = new SecurityNotifications()
			{
				NotifyAdministrators = apNotifications.NotifyAdministrators,
				NotifyAdministratorsEmails = apNotifications.AdminNotificationEmails,
				NotifyAdministratorsMessage = apNotifications.AdminMessage,
				NotifyBreacher = apNotifications.NotifyUsers,
				NotifyBreacherMessage = apNotifications.UserMessage
			};

			return View(notifications);
		}

		[HttpPost]
		[ValidateAntiForgeryToken]
		public ActionResult AntiPhishingSecurityDetails(SecurityNotifications notifications)
		{
			// When administrators are notified, the list must not be empty and each address is
			// checked; every address that EmailHelper rejects adds its own error naming that
			// address, so two bad addresses give two errors.
			if (notifications.NotifyAdministrators)
			{
				if (notifications.NotifyAdministratorsEmails.IsNullOrEmpty())
				{
					ModelState.AddModelError("NotifyAdministratorsEmails", Resources.Resources.ValidationEmailListEmpty);
				}
				else
				{
					foreach (var email in notifications.NotifyAdministratorsEmails)
					{
						if (!EmailHelper.ValidateEmail(email))
						{
							ModelState.AddModelError("NotifyAdministratorsEmails", string.Format(Resources.Resources.ValidationNOTValidEmailAddress, email));
						}
					}
				}
			}
			else
			{
				// With admin notices off, errors on the admin message and email list are dropped
				// so they cannot block the save; the posted values are still saved as sent.
				ModelState.Remove("NotifyAdministratorsMessage");
				ModelState.Remove("NotifyAdministratorsEmails");
			}

			// Same for the breacher message when breachers are not notified.
			if (!notifications.NotifyBreacher)
			{
				ModelState.Remove("NotifyBreacherMessage");
			}

			if (ModelState.IsValid)
			{
				try
				{
					// All five fields are saved whether or not the matching notification is
					// switched on.
					PolicySettingsService.SetAntiphishingNotifications(new PolicyViolationNotificationData()
					{
						AdminMessage = notifications.NotifyAdministratorsMessage,
						AdminNotificationEmails = notifications.NotifyAdministratorsEmails,
						NotifyAdministrators = notifications.NotifyAdministrators,
						NotifyUsers = notifications.NotifyBreacher,
						UserMessage = notifications.NotifyBreacherMessage
					});
				}
				catch (Exception ex)
				{
					HandleSettingsException(ex);
					return View(notifications);
				}

				return RedirectToAction("Index");
			}

			return View(notifications);
		}


		[HttpGet]
		public ActionResult ThreatTrackSecurityDetails()
		{
			var threatTrackNotifications = PolicySettingsService.GetThreatTrackNotifications();

			SecurityNotifications notifications = new SecurityNotifications()
			{
				NotifyAdministrators = threatTrackNotifications.NotifyAdministrators,
				NotifyAdministratorsEmails = threatTrackNotifications.AdminNotificationEmails,
				NotifyAdministratorsMessage = threatTrackNotifications.AdminMessage,
				NotifyBreacher = threatTrackNotifications.NotifyUsers,
				NotifyBreacherMessage = threatTrackNotifications.UserMessage
			};

			return View(notifications);
		}

		/// <summary>
		/// Applies the same checks and mapping as the anti-phishing POST; a change to one should be
		/// made to both.
		/// </summary>
		[HttpPost]
		[ValidateAntiForgeryToken]
		public ActionResult ThreatTrackSecurityDetails(SecurityNotifications notifications)
		{
			if (notifications.NotifyAdministrators)
			{
				if (notifications.NotifyAdministratorsEmails.IsNullOrEmpty())
				{
					ModelState.AddModelError("NotifyAdministratorsEmails", Resources.Resources.ValidationEmailListEmpty);
				}
				else
				{
					foreach (var email in notifications.NotifyAdministratorsEmails)
					{
						if (!EmailHelper.ValidateEmail(email))
						{
							ModelState.AddModelError("NotifyAdministratorsEmails", string.Format(Resources.Resources.ValidationNOTValidEmailAddress, email));
						}
					}
				}
			}
			else
			{
				ModelState.Remove("NotifyAdministratorsMessage");
				ModelState.Remove("NotifyAdministratorsEmails");
			}

			if (!notifications.NotifyBreacher)
			{
				ModelState.Remove("NotifyBreacherMessage");
			}

			if (ModelState.IsValid)
			{
				try
				{
					PolicySettingsService.SetThreatTrackNotifications(new PolicyViolationNotificationData()
					{
						AdminMessage = notifications.NotifyAdministratorsMessage,
						AdminNotificationEmails = notifications.NotifyAdministratorsEmails,
						NotifyAdministrators = notifications.NotifyAdministrators,
						NotifyUsers = notifications.NotifyBreacher,
						UserMessage = notifications.NotifyBreacherMessage
					});
				}
				catch (Exception ex)
				{
					HandleSettingsException(ex);
					return View(notifications);
				}

				return RedirectToAction("Index");
			}

			return View(notifications);
		}


		/// <summary>
		/// ChildActionOnly limits this action to views that call it as a child action; it cannot be
		/// reached by URL. isLicensed defaults to true when the caller leaves it out.
		/// </summary>
		[ChildActionOnly]
		public ActionResult EngineItem(string cssClass, string updateUrl, string detailsUrl, string title, string imageUrl, bool isEnabled, string description, string savingChangesImageUrl, string savingChangesText, bool isLicensed = true)
		{
			// Copies each parameter into the view model unchanged; no value is checked or changed
			// here.
			EngineItemViewModel viewModel = new EngineItemViewModel()
			{
				CssClass = cssClass,
				UpdateUrl = updateUrl,
				DetailsUrl = detailsUrl,
				Title = title,
				ImageUrl = imageUrl,
				IsEnabled = isEnabled,
				Description = description,
				SavingChangesImageUrl = savingChangesImageUrl,
				SavingChangesText = savingChangesText,
				IsLicensed = isLicensed
			};

			return PartialView(viewModel);
		}

		/// <summary>
		/// Builds the full category tree from the service and overlays this policy's settings by
		/// file-type ID. A type with no match gets ProgressWindow false, Allow and IsScanned false.
		/// </summary>
		private IEnumerable<Models.FileTypeCategory> GetFileTypeCategories(IEnumerable<Models.FileType> entityPolicyList)
		{
			// Enumerable.Any throws on a null source, so a null list becomes an empty one before
			// the lookups.
			entityPolicyList = entityPolicyList != null ? entityPolicyList : Enumerable.Empty<Models.FileType>();

			var fileTypeCategories =
				from ftc in PolicySettingsService.GetFileTypeCategories()
				select new Models.FileTypeCategory()
				{
					ID = ftc.ID,
					Name = ftc.Name,
					FileTypes = from ft in ftc.FileTypes
								select new Models.FileType()
								{
									// For each type, Any and then First scan the list once per
									// overlaid field. If an ID appears twice, First means the
									// earlier entry wins. Example: a list holding type X set to
									// Block and scanned, in a category with X and Y, shows X as
									// Block and scanned and Y as Allow and not scanned. Types that
									// are in the list but in no category are not shown.
									ContentType = ft.ContentType,
									Description = ft.Description,
									ID = ft.ID,
									Name = ft.Name,
									ProgressWindow = entityPolicyList.Any(e => e.ID == ft.ID) ? entityPolicyList.First(e => e.ID == ft.ID).ProgressWindow : false,
									PolicyAction = entityPolicyList.Any(e => e.ID == ft.ID) ? entityPolicyList.First(e => e.ID == ft.ID).PolicyAction : PolicyActionType.Allow,
									IsScanned = entityPolicyList.Any(e => e.ID == ft.ID) ? entityPolicyList.First(e => e.ID == ft.ID).IsScanned : false
								}
				};

			return fileTypeCategories;
		}
	}
}
