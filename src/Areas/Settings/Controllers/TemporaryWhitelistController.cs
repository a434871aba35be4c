/*
 * Shows and saves the temporary whitelist, where each entry ties a user name or IP to a site and
 * an end time. GET splits the stored entries by the type of their user into IP rows (Ip or
 * IpRange) and user rows, each carrying name, site and end time. POST checks each row's name with
 * NetworkService.GetPolicyUserType, rebuilds a TemporaryWhitelistPolicy from both lists and saves
 * it. It shows the form again on validation errors or a failed save. Both Index actions carry
 * DisabledByAnonymization, and ValidateEntry serves the page's Ajax checks of single entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using LANDETRO.WebMonitor.UI.Areas.Settings.Models;
using LANDETRO.WebMonitor.UI.Infrastructure;
using ControllerBase = LANDETRO.WebMonitor.UI.Infrastructure.ControllerBase;
using LANDETRO.WebMonitor.UI.Services.Models;

namespace LANDETRO.WebMonitor.UI.Areas.Settings.Controllers
{
    [ViewSettingsAuthorize]
    public class TemporaryWhitelistController : ControllerBase
    {
        [HttpGet]
        [DisabledByAnonymization]
        public ActionResult Index()
        {
            TemporaryWhitelistPolicy model = PolicySettingsService.GetTemporaryWhitelistPolicy();

            // ValidUntil is filled from the entry's EndTime, and the POST maps it back the other
            // way. Entries of any other user type are left out of both lists, and both queries are
            // deferred until the view reads them.
            var viewModel = new TemporaryWhitelistViewModel
            {
                Ips = model.Entries.Where(p => p.User.Type == PolicyUserType.Ip || p.User.Type == PolicyUserType.IpRange)
                    .Select(p => new TemporaryWhitelistEntry { Name = p.User.Value, Site = p.Site, ValidUntil = p.EndTime }),

                Users = model.Entries.Where(p => p.User.Type == PolicyUserType.User)
                    .Select(p => new TemporaryWhitelistEntry { Name = p.User.Value, Site = p.Site, ValidUntil = p.EndTime })
            };

            return View(viewModel);
        }

        [HttpPost]
        [DisabledByAnonymization]
        [ValidateAntiForgeryToken]
        public ActionResult Index(TemporaryWhitelistViewModel model)
        {
            // These four keys are removed so state recorded under them does not count toward
            // ModelState.IsValid. The only checks this action then adds are on the names of the
            // Users and Ips rows.
            ModelState.Remove("Entry");
            ModelState.Remove("Site");
            ModelState.Remove("ValidFor");
            ModelState.Remove("ValidUntil");

            if (model.Users != null)
            {
                foreach (TemporaryWhitelistEntry user in model.Users)
                {
                    // The lookup is run in user mode (false), and any result other than User
                    // records an error naming the row.
                    if (NetworkService.GetPolicyUserType(user.Name, false) != PolicyUserType.User)
                    {
                        ModelState.AddModelError("Users",
                            string.Format("'{0}' is not a valid user.", user.Name));
                    }
                }
            }

            if (model.Ips != null)
            {
                foreach (TemporaryWhitelistEntry ip in model.Ips)
                {
                    // An IP row passes when the lookup in IP mode returns Ip or IpRange. Any other
                    // result adds an error under the Ips key.
                    if (NetworkService.GetPolicyUserType(ip.Name, true) != PolicyUserType.Ip &&
                        NetworkService.GetPolicyUserType(ip.Name, true) != PolicyUserType.IpRange)
                    {
                        ModelState.AddModelError("Ips",
                            string.Format("'{0}' is not a valid IP.", ip.Name));
                    }
                }
            }

            if (ModelState.IsValid)
            {
                // A null list becomes empty, so posting no rows of a kind saves a policy with none
                // of that kind. The Select is deferred until the policy's Entries are enumerated.
                IEnumerable<TemporaryWhitelistPolicyEntry> users = (model.Users ?? new List<TemporaryWhitelistEntry>()).Select(
                    u => new TemporaryWhitelistPolicyEntry
                    {
                        User = new PolicyUser
                        {
                            Type = PolicyUserType.User,
                            Value = u.Name
                        },
                        Site = u.Site,
                        EndTime = u.ValidUntil
                    });

                // Each IP row's Site and ValidUntil are carried over unchanged as Site and
                // EndTime.
                IEnumerable<TemporaryWhitelistPolicyEntry> ips = (model.Ips ?? new List<TemporaryWhitelistEntry>()).Select(
                    u => new TemporaryWhitelistPolicyEntry
                    {
                        User = new PolicyUser
                        {
                            Type = PolicyUserType.Ip,
                            Value = u.Name
                        },
                        Site = u.Site,
                        EndTime = u.ValidUntil
                    });

                // Entries holds the user rows first, followed by the IP rows.
                var policy = new TemporaryWhitelistPolicy
                {
                    Entries = users.Concat(ips)
                };


                try
                {
                    PolicySettingsService.SetTemporaryWhitelistPolicy(policy);
                }
                catch (Exception ex)
                {
                    // The posted rows are shown again after the error is handled, so the operator
                    // can retry without retyping them. Success redirects to the GET action
                    // instead.
                    HandleSettingsException(ex);
                    return View(model);
                }

                return RedirectToAction("Index");
            }

            return View(model);
        }

        [AjaxOnly]
        public ActionResult ValidateEntry(string userName, bool validateIp)
        {
            // In IP mode the caller gets only a bool, which is true for any lookup result other
            // than Unknown. Otherwise the detected type itself is returned as JSON.
            if (validateIp)
            {
                PolicyUserType type = NetworkService.GetPolicyUserType(userName, true);
                bool isValid = type != PolicyUserType.Unknown;
                return Json(isValid);
            }

            PolicyUserType validationResult = NetworkService.GetPolicyUserType(userName, false);
            return Json(validationResult);
        }
    }
}
