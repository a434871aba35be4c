/*
 * Shows and saves the blacklist policy. The GET action reads the stored policy and splits its user
 * entries into plain user names and IP or IP-range values for the form. The POST action checks
 * each posted value with NetworkService.GetPolicyUserType, rebuilds a BlacklistPolicy from the
 * lists and stores it. Invalid entries add model errors and show the form again, and a failed save
 * goes to HandleSettingsException and also shows the form again. ValidateEntry lets the page check
 * one entry over Ajax before the form is posted.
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
using BlacklistPolicy = LANDETRO.WebMonitor.UI.Services.Models.BlacklistPolicy;

namespace LANDETRO.WebMonitor.UI.Areas.Settings.Controllers
{
    [ViewSettingsAuthorize]
    public class BlacklistController : ControllerBase
    {
        [HttpGet]
        public ActionResult Index()
        {
            var model = PolicySettingsService.GetBlacklistPolicy();

            // Entries whose type is not Ip, IpRange or User appear in neither list. The
            // Where/Select queries are deferred, so they run only when the view enumerates them.
            var viewModel = new BlacklistViewModel
            {
                Ips = model.Users
                .Where(p => p.Type == PolicyUserType.Ip || p.Type == PolicyUserType.IpRange)
                .Select(p => p.Value),
                Sites = model.Sites,
                Users = model.Users
                .Where(p => p.Type == PolicyUserType.User)
                .Select(p => p.Value)
            };

            return View(viewModel);
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult Index(BlacklistViewModel model)
        {
            // Removes any state kept under the key Entry so it cannot make ModelState.IsValid
            // false. After this, only the Users and Ips checks below decide whether the post is
            // saved.
            ModelState.Remove("Entry");

            if (model.Users != null)
            {
                foreach (string user in model.Users)
                {
                    // The second argument is false here and true in the IP loop below, so the same
                    // lookup judges a value either as a user name or as an address.
                    if (NetworkService.GetPolicyUserType(
                            user, false) != PolicyUserType.User)
                    {
                        ModelState.AddModelError("Users",
                            string.Format("'{0}' is not a valid user.", user));
                    }
                }
            }

            if (model.Ips != null)
            {
                foreach (string ip in model.Ips)
                {
                    // An IP passes when the lookup returns either Ip or IpRange. Any other result,
                    // User included, adds an error under the Ips key.
                    if (NetworkService.GetPolicyUserType(ip, true) != PolicyUserType.Ip &&
                        NetworkService.GetPolicyUserType(ip, true) != PolicyUserType.IpRange)
                    {
                        ModelState.AddModelError("Ips",
                            string.Format("'{0}' is not a valid IP.", ip));
                    }
                }
            }

            if (ModelState.IsValid)
            {
                // A list missing from the post is treated as empty, so saving with no users
                // removes them from the policy instead of failing.
                IEnumerable<PolicyUser> users =
                    (model.Users == null ? new List<string>() : model.Users).Select(u =>
                        new PolicyUser { Type = PolicyUserType.User, Value = u });
                // Every IP entry is saved with the type it was validated as, Ip or IpRange.
                IEnumerable<PolicyUser> ips = (model.Ips == null ? new List<string>() : model.Ips).Select(u =>
                    new PolicyUser { Type = NetworkService.GetPolicyUserType(u, true), Value = u });

                var policy = new BlacklistPolicy
                {
                    Sites = model.Sites ?? Enumerable.Empty<string>(),
                    Users = users.Concat(ips)
                };

                try
                {
                    PolicySettingsService.SetBlacklistPolicy(policy);
                }
                catch (Exception ex)
                {
                    // The posted model is shown again so the operator's edits are kept. A
                    // successful save instead redirects to the GET action, so refreshing the page
                    // does not resubmit the form.
                    HandleSettingsException(ex);
                    return View(model);
                }

                return RedirectToAction("Index");
            }

            return View(model);
        }

        [AjaxOnly]
        public ActionResult ValidateEntry(string userName)
        {
            // Returns the detected PolicyUserType itself as JSON rather than a yes/no answer,
            // using the same false flag the POST uses for user names.
            PolicyUserType validationResult = NetworkService.GetPolicyUserType(userName, false);
            return Json(validationResult);
        }
    }
}
