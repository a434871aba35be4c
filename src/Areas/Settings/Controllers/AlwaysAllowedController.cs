/*
 * Shows and saves the permanent whitelist. The GET action splits the stored policy users into IP
 * addresses and usernames for the view. The POST action checks each submitted entry with
 * NetworkService, builds a new WhitelistPolicy from the three lists and passes it to
 * PolicySettingsService. A successful save redirects back to the GET action; validation errors or
 * a service exception show the submitted model again. ValidateEntry lets the page check a single
 * name over Ajax.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using LANDETRO.WebMonitor.UI.Areas.Settings.Models;
using LANDETRO.WebMonitor.UI.Infrastructure;
using ControllerBase = LANDETRO.WebMonitor.UI.Infrastructure.ControllerBase;
using LANDETRO.WebMonitor.UI.Services.Models;
using WhitelistPolicy = LANDETRO.WebMonitor.UI.Services.Models.WhitelistPolicy;

namespace LANDETRO.WebMonitor.UI.Areas.Settings.Controllers
{
    [ViewSettingsAuthorize]
    public class AlwaysAllowedController : ControllerBase
    {
        [HttpGet]
        public ActionResult Index()
        {
            var whitelist = PolicySettingsService.GetWhitelistPolicy();

            // Ip4 and Ip6 users both go into the IP list. A user whose type is none of Ip4, Ip6 or
            // Username appears in neither list, so the next save writes the policy without it.
            var ips = whitelist.Users.Where(p => p.Type == PolicyUserType.Ip4 || p.Type == PolicyUserType.Ip6)
                .Select(p => p.Value);

            var sites = whitelist.Sites;

            var users = whitelist.Users.Where(p => p.Type == PolicyUserType.Username)
                .Select(p => p.Value);

            var model = new WhitelistViewModel
                            {
                                Ips = ips,
                                Sites = sites,
                                Users = users
                            };

            return View(model);
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult Index(WhitelistViewModel model)
        {
            // Drops any validation state bound under "Entry" so it cannot make ModelState invalid,
            // which leaves only the list checks below.
            ModelState.Remove("Entry");

            if (model.Users != null)
            {
                foreach (var user in model.Users)
                {
                    // Each failing entry adds its own error under "Users", so several bad names
                    // produce several messages.
                    if (NetworkService.GetPolicyUserType(user, false) != PolicyUserType.Username)
                    {
                        ModelState.AddModelError("Users", string.Format(Resources.Resources.ValidationNOTValidUser, user));
                    }
                }
            }

            if (model.Ips != null)
            {
                foreach (var ip in model.Ips)
                {
                    // The entry is classified again for the second comparison, and it passes if
                    // the result is either Ip4 or Ip6.
                    if (NetworkService.GetPolicyUserType(ip, true) != PolicyUserType.Ip4 &&
                        NetworkService.GetPolicyUserType(ip, true) != PolicyUserType.Ip6)
                    {
                        ModelState.AddModelError("Ips", string.Format(Resources.Resources.ValidationNOTValidUserIP, ip));
                    }
                }
            }

            if (ModelState.IsValid)
            {
                // A null list (nothing posted) becomes empty, so clearing every list saves an
                // empty whitelist instead of failing. Usernames are stored as Username, and each
                // IP takes the type GetPolicyUserType returns, which the validation above limits
                // to Ip4 or Ip6.
                var users = (model.Users ?? new List<string>()).Select(u => new PolicyUser { Type = PolicyUserType.Username, Value = u });
                var ips = (model.Ips ?? new List<string>()).Select(u => new PolicyUser { Type = NetworkService.GetPolicyUserType(u, true), Value = u });

                var whitelist = new WhitelistPolicy
                                    {
                                        Sites = model.Sites ?? Enumerable.Empty<string>(),
                                        Users = users.Concat(ips)
                                    };

                try
                {
                    PolicySettingsService.SetWhitelistPolicy(whitelist);
                }
                catch (Exception ex)
                {
                    // The submitted model is shown again so the user keeps their unsaved edits.
                    HandleSettingsException(ex);
                    return View(model);
                }

                // Redirecting after a successful post means a browser refresh reloads the saved
                // data instead of posting again.
                return RedirectToAction("Index");
            }

            return View(model);
        }

        [AjaxOnly]
        public ActionResult ValidateEntry(string userName)
        {
            // Returns the result of NetworkService.ValidateUser serialised as JSON.
            return Json(NetworkService.ValidateUser(userName));
        }
    }
}
