/*
 * Shows and saves the permanent whitelist policy of sites, user names and IP values. GET reads the
 * stored policy and splits its users by type into the Users and Ips lists of the view model. POST
 * validates each posted value with NetworkService.GetPolicyUserType, builds a WhitelistPolicy from
 * the lists and saves it. It redisplays the form when a value is rejected or the save throws.
 * ValidateEntry answers single-entry checks from the page over Ajax.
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
using WhitelistPolicy = LANDETRO.WebMonitor.UI.Services.Models.WhitelistPolicy;

namespace LANDETRO.WebMonitor.UI.Areas.Settings.Controllers
{
    [ViewSettingsAuthorize]
    public class WhitelistController : ControllerBase
    {
        [HttpGet]
        public ActionResult Index()
        {
            var model = PolicySettingsService.GetWhitelistPolicy();

            // Users whose type is not Ip, IpRange or User land in neither list. Sites is passed
            // through as stored.
            var viewModel = new WhitelistViewModel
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
        public ActionResult Index(WhitelistViewModel model)
        {
            // Clears anything recorded for the key Entry so it cannot block saving. Validity then
            // rests only on the per-value checks that follow.
            ModelState.Remove("Entry");

            if (model.Users != null)
            {
                foreach (string user in model.Users)
                {
                    // Checked in user mode (false), and each value that does not come back as User
                    // gets its own error message under Users.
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
                    // In IP mode (true) both Ip and IpRange are accepted. Anything else, User
                    // included, is reported under Ips.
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
                // Lists missing from the post are replaced by empty ones, and Sites falls back to
                // an empty sequence below. Posting nothing therefore saves an empty policy.
                IEnumerable<PolicyUser> users =
                    (model.Users == null ? new List<string>() : model.Users).Select(u =>
                        new PolicyUser { Type = PolicyUserType.User, Value = u });
                IEnumerable<PolicyUser> ips = 
                    (model.Ips == null ? new List<string>() : model.Ips).Select(u =>
                        new PolicyUser { Type = PolicyUserType.Ip, Value = u });

                var policy = new WhitelistPolicy
                {
                    Sites = model.Sites ?? Enumerable.Empty<string>(),
                    Users = users.Concat(ips)
                };


                try
                {
                    PolicySettingsService.SetWhitelistPolicy(policy);
                }
                catch (Exception ex)
                {
                    // The form is shown again with the posted values after the exception is
                    // handled. A successful save redirects to the GET action so a refresh does not
                    // post again.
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
            // Returns the PolicyUserType found in user mode as JSON, letting the page tell users,
            // addresses and Unknown apart.
            PolicyUserType validationResult = NetworkService.GetPolicyUserType(userName, false);
            return Json(validationResult);
        }
    }
}
