/*
 * Lists, creates, edits, enables and removes authorization rules, and switches authentication on
 * or off, through AuthorizationSettingsService. Each action that changes rules or the
 * authentication state first writes through the service, then calls
 * AuthorizationHelper.SetAuthorizationRulesChanged with the current HttpContext. The rule form is
 * a GET/POST pair where an Id of Guid.Empty marks a rule that does not exist yet. Before saving,
 * the POST checks the rule name for duplicates and validates every ApplyTo and ViewDataFor account
 * against NetworkService, the license and the proxy settings.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Web.Mvc;

using AutoMapper;

using LANDETRO.WebMonitor.UI.Areas.Settings.Models;
using LANDETRO.WebMonitor.UI.Common.Extensions;
using LANDETRO.WebMonitor.UI.Helpers;
using LANDETRO.WebMonitor.UI.Infrastructure;
using ControllerBase = LANDETRO.WebMonitor.UI.Infrastructure.ControllerBase;
using LANDETRO.WebMonitor.UI.Services;
using LANDETRO.WebMonitor.UI.Services.Models;
using AuthorizationAccess = LANDETRO.WebMonitor.UI.Areas.Settings.Models.AuthorizationAccess;
using AuthorizationRuleSettings = LANDETRO.WebMonitor.UI.Areas.Settings.Models.AuthorizationRuleSettings;
using WindowsAccount = LANDETRO.WebMonitor.UI.Areas.Settings.Models.WindowsAccount;

namespace LANDETRO.WebMonitor.UI.Areas.Settings.Controllers
{
    [ViewSettingsAuthorize]
    public class AccessControlController : ControllerBase
    {
        public ActionResult Index()
        {
            var rulesSettings = AuthorizationSettingsService.GetAuthorizationRulesSettings();
            // Service rule settings are turned into the Settings-area view model with AutoMapper
            // so the view never works with the service types directly.
            var rulesSettingsViewModels = rulesSettings.Select(s => Mapper.Map<AuthorizationRuleSettings>(s));
            ViewBag.AuthenticationState = AuthorizationSettingsService.GetAuthenticationState();
            return View(rulesSettingsViewModels);
        }

        [HttpGet, AjaxOnly]
        public void SetAuthenticationState(bool flag)
        {
            // The service is updated before the change is flagged, and the same order is kept in
            // the two actions below.
            AuthorizationSettingsService.SetAuthenticationState(flag);
            AuthorizationHelper.SetAuthorizationRulesChanged(this.HttpContext);
            // These state-changing actions are plain GETs, so the response is marked no-store to
            // keep a cached reply from standing in for a repeated call.
            Response.Cache.SetNoStore();
        }

        [HttpGet, AjaxOnly]
        public void UpdateAuthorizationRuleStatus(Guid ruleId, bool flag)
        {
            AuthorizationSettingsService.SetAuthorizationRuleState(ruleId, flag);
            AuthorizationHelper.SetAuthorizationRulesChanged(this.HttpContext);
            Response.Cache.SetNoStore();
        }

        [HttpGet, AjaxOnly]
        public void RemoveAuthorizationRule(Guid ruleId)
        {
            AuthorizationSettingsService.RemoveAuthorizationRule(ruleId);
            AuthorizationHelper.SetAuthorizationRulesChanged(this.HttpContext);
            Response.Cache.SetNoStore();
        }

        [HttpGet]
        public ActionResult AuthorizationRule(Guid? ruleId)
        {
            AuthorizationRuleSettings settings = null;
            if (ruleId != null)
            {
                var ruleSettings = AuthorizationSettingsService.GetAuthorizationRule(ruleId.Value);
                settings = Mapper.Map<AuthorizationRuleSettings>(ruleSettings);
            }
            else
            {
                // A new rule starts enabled with an empty access object; Guid.Empty is the marker
                // the POST action uses to choose add over update.
                settings = new AuthorizationRuleSettings
                {
                    Enabled = true,
                    Id = Guid.Empty,
                    AuthorizationAccess = new AuthorizationAccess()
                };
            }

            return View(settings);
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult AuthorizationRule(AuthorizationRuleSettings ruleSettings)
        {
            if (!string.IsNullOrWhiteSpace(ruleSettings.Name))
            {
                // Starts empty so that, if the rule list cannot be loaded, the duplicate check
                // finds nothing and the save is not blocked; only a warning is traced.
                IEnumerable<string> rulesNamesList = Enumerable.Empty<string>();
                try
                {
                    var rules = AuthorizationSettingsService.GetAuthorizationRulesSettings();

                    // get current list of rules and filter the edited one.
                    rulesNamesList = from r in rules
                                     where !r.Id.Equals(ruleSettings.Id)
                                     select r.Name;
                }
                catch (Exception ex)
                {
                    Log.Trace.TraceEvent(TraceEventType.Warning, 0, string.Format("Unable to retrieve rules names list: {0}", ex));
                }

                // The match ignores case, so a new rule "Sales" is rejected when a rule "sales"
                // exists; the edited rule itself was left out above, so keeping its own name
                // passes.
                if (rulesNamesList.Contains(ruleSettings.Name, StringComparer.InvariantCultureIgnoreCase))
                {
                    ModelState.AddModelError("Name", Resources.Resources.ValidationRuleWithSameName);
                }
            }

            if (!ruleSettings.ApplyTo.IsNullOrEmpty())
            {
                // Passing false means only entities NetworkService reports as Unknown fail here,
                // so IP addresses are accepted alongside users and groups; only the first failing
                // entity is named in the error.
                var entity = ruleSettings.ApplyTo.FirstOrDefault(ent => !IsValidRuleEntity(ent, false));
                if (entity != null)
                {
                    ModelState.AddModelError("ApplyToItemToAdd", string.Format(Resources.Resources.ValidationNOTUserGroupIP, entity.Name));
                }

                // Rejects users and groups when the product is a standalone version without proxy
                // authentication; IP entries still pass this check.
                entity = ruleSettings.ApplyTo.FirstOrDefault(ent => !IsRuleEntityAllowed(ent));
                if ( entity != null )
                {
                    ModelState.AddModelError("ApplyToItemToAdd", Resources.Resources.ValidationEnforceAuthentication);
                }
            }
            else
            {
                ModelState.AddModelError("ApplyToItemToAdd", Resources.Resources.ValidationUserGroupIPRequired);
            }

            // ViewDataFor is optional, unlike ApplyTo, but any entries it has go through the same
            // two checks.
            if (!ruleSettings.ViewDataFor.IsNullOrEmpty())
            {
                var entity = ruleSettings.ViewDataFor.FirstOrDefault(ent => !IsValidRuleEntity(ent, false));
                if (entity != null)
                {
                    ModelState.AddModelError("ViewDataForItemToAdd", string.Format(Resources.Resources.ValidationNOTUserGroupIP, entity.Name));
                }

                entity = ruleSettings.ViewDataFor.FirstOrDefault(ent => !IsRuleEntityAllowed(ent));
                if (entity != null)
                {
                    ModelState.AddModelError("ViewDataForItemToAdd", Resources.Resources.ValidationEnforceAuthentication);
                }
            }

            if (ModelState.IsValid)
            {
                try
                {
                    var rule = Mapper.Map<LANDETRO.WebMonitor.UI.Services.Models.AuthorizationRuleSettings>(ruleSettings);

                    // Guid.Empty comes from the GET form for new rules, so a fresh Guid is
                    // assigned here before adding; any other Id updates the existing rule.
                    if (rule.Id == Guid.Empty)
                    {
                        rule.Id = Guid.NewGuid();
                        AuthorizationSettingsService.AddAuthorizationRule(rule);
                    }
                    else
                    {
                        AuthorizationSettingsService.UpdateAuthorizationRule(rule);
                    }
                    AuthorizationHelper.SetAuthorizationRulesChanged(this.HttpContext);
                    return RedirectToAction("Index");
                }
                catch (Exception ex)
                {
                    // Any failure during mapping or saving is handed to HandleSettingsException,
                    // and the submitted values are shown again in the form.
                    HandleSettingsException(ex);
                    return View(ruleSettings);
                }
            }

            return View(ruleSettings);
        }

        /// <summary>
        /// Example: with the default checkOnlyForIPs of true, an IP entity is rejected along with
        /// Unknown ones; with false, as every caller here passes, only Unknown is rejected.
        /// </summary>
        private bool IsValidRuleEntity(WindowsAccount entity, bool checkOnlyForIPs = true)
        {
            bool isValid = true;

            PolicyUserType entityType = NetworkService.GetPolicyUserType(entity.Name, false);

            if (entityType == PolicyUserType.Unknown || (checkOnlyForIPs && entityType == PolicyUserType.IP) )
            {
                isValid = false;
            }

            return isValid;
        }

        private bool IsRuleEntityAllowed(WindowsAccount entity)
        {
            bool isValid = true;

            PolicyUserType entityType = NetworkService.GetPolicyUserType(entity.Name, false);

            if (entityType == PolicyUserType.User || entityType == PolicyUserType.Group)
            {
                // License and proxy settings are fetched only for user and group entities, once
                // per checked entity.
                var license = LicensingService.GetLicenseInformation();
                var proxy = ProxySettingsService.GetProxySettings();

                if (license.IsStandaloneVersion && !proxy.ProxyAuthenticationEnabled)
                {
                    isValid = false;
                }
            }

            return isValid;
        }
    }
}
