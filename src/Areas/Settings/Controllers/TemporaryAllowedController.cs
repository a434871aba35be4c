/*
 * Manages the temporary whitelist, where each entry pairs a username or IP with a site and an end
 * time. GET converts stored policy entries into view entries split by user type. POST validates
 * each name, converts the lists back into TemporaryWhitelistPolicyEntry objects and saves them
 * through PolicySettingsService. Every path that renders the view sets
 * ViewBag.TemporaryWhitelistHours first, so the value is present on each render. Both Index
 * actions carry DisabledByAnonymization, and ValidateEntry is the Ajax check for a single entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using LANDETRO.WebMonitor.UI.Areas.Settings.Models;
using LANDETRO.WebMonitor.UI.Infrastructure;
using ControllerBase = LANDETRO.WebMonitor.UI.Infrastructure.ControllerBase;
using LANDETRO.WebMonitor.UI.Services.Models;

namespace LANDETRO.WebMonitor.UI.Areas.Settings.Controllers
{
    [ViewSettingsAuthorize]
    public class TemporaryAllowedController : ControllerBase
    {
        [HttpGet]
        [DisabledByAnonymization]
        public ActionResult Index()
        {
            var whitelist = PolicySettingsService.GetTemporaryWhitelistPolicy();
            // This is the same split as the permanent list: Ip4 and Ip6 go to the IP list and
            // Username to the user list. Entries of any other type are shown in neither list, and
            // the next save drops them.
            var ipList = whitelist.Entries.Where(p => p.User.Type == PolicyUserType.Ip4 || p.User.Type == PolicyUserType.Ip6)
                .Select(p => new TemporaryWhitelistEntry
                    {
                        Name = p.User.Value, 
                        Site = p.Site, 
                        ValidUntil = p.EndTime
                    });

            var users = whitelist.Entries.Where(p => p.User.Type == PolicyUserType.Username)
                .Select(p => new TemporaryWhitelistEntry
                {
                    Name = p.User.Value,
                    Site = p.Site,
                    ValidUntil = p.EndTime
                });

            
            var model = new TemporaryWhitelistViewModel
                            {
                                Users = users,
                                Ips = ipList
                            };

            // The model has no field for the hours value, so it reaches the view through ViewBag.
            ViewBag.TemporaryWhitelistHours = GeneralSettingsService.GetTemporaryWhitelistHours();

            return View(model);
        }

        /// <summary>
        /// Updates entries.
        /// </summary>
        /// <param name="model">View model.</param>
        /// <returns>Action result.</returns>
        /// <remarks>We need to remove validations as this validates the current item only. There can be multiple items and post doesnt support the binding in such cases</remarks>
        [HttpPost]
        [ValidateAntiForgeryToken]
        [DisabledByAnonymization]
        public ActionResult Index(TemporaryWhitelistViewModel model)
        {
            ModelState.Remove("Entry");
            ModelState.Remove("Site");
            ModelState.Remove("ValidFor");
            ModelState.Remove("ValidUntil");

            // Once the four keys above are removed, ModelState is valid only if the checks below
            // add no errors.
            if (model.Users != null)
            {
                foreach (var user in model.Users)
                {
                    // Only Name is validated here; Site and ValidUntil are copied as posted
                    // without any check.
                    if (NetworkService.GetPolicyUserType(user.Name, false) != PolicyUserType.Username)
                    {
                        ModelState.AddModelError("Users", string.Format(Resources.Resources.ValidationNOTValidUser, user.Name));
                    }
                }
            }

            if (model.Ips != null)
            {
                foreach (var ip in model.Ips)
                {
                    if (NetworkService.GetPolicyUserType(ip.Name, true) != PolicyUserType.Ip4 &&
                        NetworkService.GetPolicyUserType(ip.Name, true) != PolicyUserType.Ip6)
                    {
                        // IP errors use the ValidationNOTValidIP message, whereas the permanent
                        // list uses ValidationNOTValidUserIP.
                        ModelState.AddModelError("Ips", string.Format(Resources.Resources.ValidationNOTValidIP, ip.Name));
                    }
                }
            }

            if (ModelState.IsValid)
            {
                // Null lists become empty, so a fully cleared form saves an empty temporary
                // whitelist. ValidUntil is carried over unchanged as EndTime.
                var users = (model.Users ?? new List<TemporaryWhitelistEntry>()).Select(u => new TemporaryWhitelistPolicyEntry
                {
                    User = new PolicyUser { Type = PolicyUserType.Username, Value = u.Name },
                    Site = u.Site,
                    EndTime = u.ValidUntil,
                });

                // The IP entry type is worked out again from the name, and after validation it is
                // Ip4 or Ip6.
                var ips = (model.Ips ?? new List<TemporaryWhitelistEntry>()).Select(u => new TemporaryWhitelistPolicyEntry
                {
                    User = new PolicyUser { Type = NetworkService.GetPolicyUserType(u.Name, true), Value = u.Name },
                    Site = u.Site,
                    EndTime = u.ValidUntil,
                });

                var whitelist = new TemporaryWhitelistPolicy
                                    {
                                        Entries = users.Concat(ips)
                                    };

                try
                {
                    PolicySettingsService.SetTemporaryWhitelistPolicy(whitelist);
                }
                catch (Exception ex)
                {
                    HandleSettingsException(ex);

                    // This request did not run the GET action, so the ViewBag value must be set
                    // here before the view is shown again.
                    ViewBag.TemporaryWhitelistHours = GeneralSettingsService.GetTemporaryWhitelistHours();

                    return View(model);
                }

                // Redirecting after a successful save means a refresh reloads the stored entries
                // instead of posting again.
                return RedirectToAction("Index");
            }

            ViewBag.TemporaryWhitelistHours = GeneralSettingsService.GetTemporaryWhitelistHours();

            return View(model);
        }

        /// <summary>
        /// Validates the entry.
        /// </summary>
        /// <param name="userName">Name of the user.</param>
        /// <param name="validateIp">if set to <c>true</c> [validate ip].</param>
        /// <returns>Validation result.</returns>
        [AjaxOnly]
        public ActionResult ValidateEntry(string userName, bool validateIp)
        {
            // With validateIp true, any classification other than Invalid passes. This is a
            // different test from the POST action, which requires Ip4 or Ip6.
            if (validateIp)
            {
                return Json(NetworkService.GetPolicyUserType(userName, true) != PolicyUserType.Invalid);
            }

            // Without the IP flag, the name goes through the same ValidateUser check as the
            // permanent whitelist.
            return Json(NetworkService.ValidateUser(userName));
        }
    }
}
