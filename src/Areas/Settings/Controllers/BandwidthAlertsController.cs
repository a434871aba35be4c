/*
 * Three MVC settings controllers: one for bandwidth alerts, one for the always-blocked list of
 * sites, Windows users and IP addresses, and one for the proxy cache. Each GET action reads from a
 * settings service and copies the result into a view model. Each POST action edits ModelState,
 * adds its own checks and writes back through the service. On success it redirects to Index; if
 * the service throws, it passes the exception to HandleSettingsException and shows the form again
 * with the posted values. AjaxOnly actions make single changes or run checks and return JSON or
 * nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AutoMapper;
using System.Web.Mvc;
using LANDETRO.WebMonitor.UI.Common.Extensions;
using LANDETRO.WebMonitor.UI.Areas.Settings.Models;
using LANDETRO.WebMonitor.UI.Infrastructure;
using ControllerBase = LANDETRO.WebMonitor.UI.Infrastructure.ControllerBase;

namespace LANDETRO.WebMonitor.UI.Areas.Settings.Controllers
{
    [ViewSettingsAuthorize]
    public class BandwidthAlertsController : ControllerBase
    {
        /// <summary>
        /// Fetches only bandwidth-type alerts; the Select is lazy, so each Alert is mapped when the
        /// view enumerates the sequence.
        /// </summary>
        public ActionResult Index()
        {
            var alerts = AlertSettingsService.GetAlerts(LANDETRO.WebMonitor.UI.Services.Models.AlertType.Bandwidth);
            var alertModels = alerts.Select(a => Mapper.Map<Alert>(a));
            return View(alertModels);
        }

        /// <summary>
        /// A void action sends an empty response, so the caller learns of failure only through an
        /// exception.
        /// </summary>
        [AjaxOnly]
        public void UpdateAlertStatus(int alertId, bool enabled)
        {
            AlertSettingsService.SetAlertState(alertId, enabled);
        }

        [AjaxOnly]
        public void RemoveAlert(int alertId)
        {
            AlertSettingsService.RemoveAlert(alertId);
        }

        /// <summary>
        /// A null alertId opens a new alert with Id -1, enabled and per-user; otherwise the stored
        /// alert is loaded and mapped.
        /// </summary>
        [HttpGet]
        public ActionResult BandwidthAlert(int? alertId)
        {
            BandwidthAlert alert = null;

            if (alertId != null)
            {
                var alertMap = AlertSettingsService.GetBandwidthAlert((int)alertId);
                alert = Mapper.Map<BandwidthAlert>(alertMap);
            }
            else
            {
                alert = new BandwidthAlert()
                           {
                               Id = -1,
                               // By default the alert will be enabled and set as per user - legacy behaviour
                               Active = true,
                               BandwidthAlertType = BandwidthAlertType.PerUser
                           };
            }

            // Both lists are set whenever this view is rendered, here and on every failing POST
            // path, because ViewBag does not carry over between requests.
            ViewBag.Categories = GetCategories();
            ViewBag.ContentTypes = GetContentTypes();

            return View(alert);
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult BandwidthAlert(BandwidthAlert bandwidthAlert)
        {
            // A total-bandwidth alert, or one that does not notify the user, needs no message, so
            // a blank NotifyUserMessage must not block saving. For example, Total with NotifyUser
            // true drops the message error here, and NotifyUser is then forced to false before
            // saving.
            if (bandwidthAlert.BandwidthAlertType == BandwidthAlertType.Total || bandwidthAlert.NotifyUser == false)
                this.ModelState.Remove("NotifyUserMessage");

            // Only the list that matches the chosen filter is required; binding errors on the
            // other list are removed so that leftover values cannot fail validation.
            switch (bandwidthAlert.BandwidthAlertFilter)
            {
                case BandwidthAlertFilter.NoFilter:
                    this.ModelState.Remove("Categories");
                    this.ModelState.Remove("ContentTypes");
                    break;

                case BandwidthAlertFilter.Categories:
                    this.ModelState.Remove("ContentTypes");

                    if (bandwidthAlert.Categories.IsNullOrEmpty())
                    {
                        this.ModelState.AddModelError("Categories", Resources.Resources.CategoryRequiredMessage);
                    }
                    else
                    {
                        // Chosen category names are HTML-decoded before mapping; content types are
                        // saved as posted. The decode is lazy and runs when the sequence is
                        // enumerated.
                        bandwidthAlert.Categories = bandwidthAlert.Categories.Select(c => Server.HtmlDecode(c));
                    }
                    break;

                case BandwidthAlertFilter.ContentType:
                    this.ModelState.Remove("Categories");

                    if (bandwidthAlert.ContentTypes.IsNullOrEmpty())
                    {
                        this.ModelState.AddModelError("ContentTypes", Resources.Resources.ContentTypeRequiredMessage);
                    }
                    break;
            }

            // Validate the alert settings.
            ValidateAlert(bandwidthAlert, ModelState);

            // once we've finished validating the alert settings, we need to remove the id key 
            // to allow the form to pass model validation.
            this.ModelState.Remove("Id");

            // By this point ModelState holds the binding errors left after the removals, the
            // filter errors and whatever ValidateAlert added.
            if (this.ModelState.IsValid)
            {
                // When total bandwidth is selected, the user is not notified.
                bandwidthAlert.NotifyUser = bandwidthAlert.BandwidthAlertType != BandwidthAlertType.Total && bandwidthAlert.NotifyUser;

                // Maps to the service model after NotifyUser has been adjusted, so the saved alert
                // reflects that rule.
                var alert = Mapper.Map<LANDETRO.WebMonitor.UI.Services.Models.BandwidthAlert>(bandwidthAlert);

                try
                {
                    AlertSettingsService.UpdateBandwidthAlert(alert);
                }
                catch (Exception ex)
                {
                    // The form is shown again with what the user entered, so both lists have to be
                    // rebuilt for that render.
                    HandleSettingsException(ex);

                    ViewBag.Categories = GetCategories();
                    ViewBag.ContentTypes = GetContentTypes();
                    return View(bandwidthAlert);
                }

                // A redirect after a successful save means a browser refresh does not post the
                // form again.
                return RedirectToAction("Index");
            }
            else
            {
                ViewBag.Categories = GetCategories();
                ViewBag.ContentTypes = GetContentTypes();
                return View(bandwidthAlert);
            }
        }

        /// <summary>
        /// Copies only the names of category types and their subtypes; nothing runs until the view
        /// enumerates the sequence.
        /// </summary>
        private IEnumerable<LANDETRO.WebMonitor.UI.Areas.Settings.Models.CategoryType> GetCategories()
        {
            return PolicySettingsService.GetCategoryTypes()
                .Select(ct => new LANDETRO.WebMonitor.UI.Areas.Settings.Models.CategoryType
                {
                    Name = ct.Name,
                    Subtypes = ct.Subtypes.Select(c => new LANDETRO.WebMonitor.UI.Areas.Settings.Models.CategorySubType { Name = c.Name })
                });
        }

        /// <summary>
        /// Copies each file-type category with its file types' names and content types, also
        /// lazily.
        /// </summary>
        private IEnumerable<LANDETRO.WebMonitor.UI.Areas.Settings.Models.FileTypeCategory> GetContentTypes()
        {
            return PolicySettingsService.GetFileTypeCategories()
                .Select(ft => new LANDETRO.WebMonitor.UI.Areas.Settings.Models.FileTypeCategory()
                              {
                                  Name = ft.Name,
                                  FileTypes = ft.FileTypes.Select(fileType => new LANDETRO.WebMonitor.UI.Areas.Settings.Models.FileType()
                                                                              {
                                                                                  ContentType = fileType.ContentType,
                                                                                  Name = fileType.Name
                                                                              })
                              });
        }
    }
    /// <summary>
    /// Edits the blacklist policy: blocked sites, Windows users, and single or subnet IP addresses.
    /// </summary>
    [ViewSettingsAuthorize]
    public class AlwaysBlockedController : ControllerBase
    {
        [HttpGet]
        public ActionResult Index()
        {
            var serviceBlackList = PolicySettingsService.GetBlacklistPolicy();

            // IpAddress and SubnetIpAddress entries share one list. Users of any other type are
            // not shown, and the POST rebuilds the user list from Windows and IP entries only.
            var ips = serviceBlackList.Users.Where(p => p.Type == LANDETRO.WebMonitor.UI.Services.Models.PolicyUserType.IpAddress || p.Type == LANDETRO.WebMonitor.UI.Services.Models.PolicyUserType.SubnetIpAddress).Select(p => p.Value);
            var sites = serviceBlackList.Sites;
            var users = serviceBlackList.Users.Where(p => p.Type == LANDETRO.WebMonitor.UI.Services.Models.PolicyUserType.Windows).Select(p => p.Value);

            var model = new BlacklistViewModel()
            {
                Ips = ips,
                Sites = sites,
                Users = users
            };

            return View(model);
        }

        [ValidateAntiForgeryToken]
        [HttpPost]
        public ActionResult Index(BlacklistViewModel model)
        {
            // Errors on the Entry key are dropped so that field never blocks a save.
            this.ModelState.Remove("Entry");

            // check the Users
            if (model.Users != null)
            {
                foreach (var user in model.Users)
                {
                    // Each entry that is not recognised as a Windows user adds its own error, so
                    // three bad users give three messages.
                    if (NetworkService.GetPolicyUserType(user, false) != LANDETRO.WebMonitor.UI.Services.Models.PolicyUserType.Windows)
                    {
                        this.ModelState.AddModelError("Users", string.Format(Resources.Resources.ValidationNOTValidUser, user));
                    }
                }
            }

            // check the Ips
            if (model.Ips != null)
            {
                foreach (var ip in model.Ips)
                {
                    // IP entries are checked with the second argument true, while users are
                    // checked with false; either IP type is accepted.
                    var ipType = NetworkService.GetPolicyUserType(ip, true);
                    if (ipType != LANDETRO.WebMonitor.UI.Services.Models.PolicyUserType.IpAddress && ipType != LANDETRO.WebMonitor.UI.Services.Models.PolicyUserType.SubnetIpAddress)
                    {
                        this.ModelState.AddModelError("Ips", string.Format(Resources.Resources.ValidationNOTValidIP, ip));
                    }
                }
            }

            if (this.ModelState.IsValid)
            {
                // Null lists become empty, so posting no users, IPs or sites saves an empty
                // blacklist.
                var users = (model.Users ?? new List<string>()).Select(u => new LANDETRO.WebMonitor.UI.Services.Models.PolicyUser() { Type = LANDETRO.WebMonitor.UI.Services.Models.PolicyUserType.Windows, Value = u });
                // Each IP entry is stored with the type the check above gave it (IpAddress or
                // SubnetIpAddress); the GET action reads both types back into the same list.
                var ips = (model.Ips ?? new List<string>()).Select(u => new LANDETRO.WebMonitor.UI.Services.Models.PolicyUser() { Type = NetworkService.GetPolicyUserType(u, true), Value = u });

                // The saved user list puts Windows users first, then IP entries. The IP types are
                // worked out again, lazily, when the policy is enumerated.
                var blacklistPolicy = new LANDETRO.WebMonitor.UI.Services.Models.BlacklistPolicy()
                {
                    Sites = model.Sites ?? Enumerable.Empty<string>(),
                    Users = users.Concat(ips)
                };

                try
                {
                    PolicySettingsService.SetBlacklistPolicy(blacklistPolicy);
                }
                catch (Exception ex)
                {
                    HandleSettingsException(ex);
                    // The posted model is shown again as entered, so no entries are lost after a
                    // failed save.
                    return View(model);
                }

                return RedirectToAction("Index");
            }
            else
            {
                // Server side validation errors occurred.
                return View(model);
            }
        }

        [AjaxOnly]
        public ActionResult ValidateEntry(string userName)
        {
            // Json is called without AllowGet, so with MVC's default behaviour a GET request is
            // refused and callers must POST.
            return Json(NetworkService.ValidateUser(userName));
        }
    }
    /// <summary>
    /// Reads and saves the proxy cache's enabled flag, folder path and maximum size.
    /// </summary>
    [ViewSettingsAuthorize]
    public class CachingController : ControllerBase
    {
        [HttpGet]
        public ActionResult Index()
        {
            // The service's MaxSizeKb value becomes the view's Size field.
            var settings = ProxySettingsService.GetProxyCacheSettings();

            var model = new Caching()
            {
                Enabled = settings.Enabled,
                Path = settings.Path,
                Size = settings.MaxSizeKb
            };

            return View(model);
        }

        [ValidateAntiForgeryToken]
        [HttpPost]
        public ActionResult Index(Caching caching)
        {
            // Only negative sizes are rejected; zero passes.
            if (caching.Size < 0)
            {
                ModelState.AddModelError("Size", Resources.Resources.CachingSizeIsLowerThanZero);
            }

            // An empty path skips every path check.
            if (!string.IsNullOrEmpty(caching.Path))
            {
                if (!System.IO.Directory.Exists(caching.Path))
                {
                    ModelState.AddModelError("Path", Resources.Resources.CachingPathDoesNotExist);
                }
                
                //check for system root folder
                var path = caching.Path.EndsWith(":") ? caching.Path.Replace(":", @":\") : caching.Path;
                // A bare drive such as "C:" becomes "C:\" first. With a system directory of
                // "C:\Windows\system32", GetPathRoot of that plus a separator gives "C:\", which
                // matches without regard to case and is rejected.
                if (System.IO.Path.GetPathRoot(Environment.SystemDirectory + System.IO.Path.DirectorySeparatorChar).Equals(path, StringComparison.InvariantCultureIgnoreCase))
                {
                    ModelState.AddModelError("Path", Resources.Resources.CachingPathIsSystemRoot);
                }
                // A path inside any special folder is allowed only if, without trailing
                // backslashes, it begins with the install path from the registry; StartsWith here
                // is case-sensitive.
                if (IsSpecialFolder(caching.Path))
                {
                    //check if path is a sub folder of LANDETROWebMonitor
                    var trailingPath = path.TrimEnd('\\');
                    if (!trailingPath.StartsWith(Helpers.RegistryHelper.GetValue<String>(@"SOFTWARE\LANDETRO\WebMonitor", "Path", value => Convert.ToString(value))))
                    {
                        ModelState.AddModelError("Path", Resources.Resources.CachingPathIsSpecialFolder);
                    }
                }
            }

            // These checks are the same as ValidateCachePath, except that a non-empty folder is
            // not rejected here.
            if (ModelState.IsValid)
            {
                try
                {
                    var settings = new LANDETRO.WebMonitor.UI.Services.Models.ProxyCacheSettingsData()
                    {
                        Enabled = caching.Enabled,
                        MaxSizeKb = caching.Size,
                        Path = caching.Path
                    };
                    ProxySettingsService.SetProxyCacheSettings(settings);
                }
                catch (Exception ex)
                {
                    HandleSettingsException(ex);
                    
                    // The posted values are shown again after the exception has been handled.
                    return View(caching);
                }
                

                return RedirectToAction("Index");
            }
            else
            {
                return View(caching);
            }
        }

        /// <summary>
        /// Read, change, write: the stored path and size are kept, only Enabled changes, and no
        /// path checks run.
        /// </summary>
        [AjaxOnly]
        public ActionResult SetCachingState(bool enabled)
        {
            var settings = ProxySettingsService.GetProxyCacheSettings();

            settings.Enabled = enabled;

            ProxySettingsService.SetProxyCacheSettings(settings);

            // Echoes the requested state back to the caller.
            return Json( new { Value = enabled } );
        }

        /// <summary>
        /// Returns the code of the first failed check in order: -1 missing folder, -2 system drive
        /// root, -3 special folder outside the install path, -4 folder not empty. It returns 1 when
        /// all checks pass or when the path is empty.
        /// </summary>
        [AjaxOnly]
        public ActionResult ValidateCachePath(string path)
        {
            if (!String.IsNullOrEmpty(path))
            {
                if (!System.IO.Directory.Exists(path))
                {
                    return Json(new { ErrorCode = -1, ErrorMessage = Resources.Resources.CachingPathDoesNotExist });
                }

                //check for system root folder
                if (System.IO.Path.GetPathRoot(Environment.SystemDirectory + System.IO.Path.DirectorySeparatorChar).Equals(path.EndsWith(":") ? path.Replace(":", @":\") : path, StringComparison.InvariantCultureIgnoreCase))
                {
                    return Json(new { ErrorCode = -2, ErrorMessage = Resources.Resources.CachingPathIsSystemRoot });
                }
                if (IsSpecialFolder(path))
                {
                    //check if path is a sub folder of LANDETROWebMonitor
                    var trailingPath = path.TrimEnd('\\');
                    if (!trailingPath.StartsWith(Helpers.RegistryHelper.GetValue<String>(@"SOFTWARE\LANDETRO\WebMonitor", "Path", value => Convert.ToString(value))))
                    {
                        return Json(new { ErrorCode = -3, ErrorMessage = Resources.Resources.CachingPathIsSpecialFolder });
                    }
                }
                // Any() stops at the first entry, so a large folder is not listed in full.
                if (System.IO.Directory.EnumerateFileSystemEntries(path).Any())
                {
                    return Json(new { ErrorCode = -4, ErrorMessage = Resources.Resources.CachingPathFolderIsNotEmpty });
                }
            }
            return Json(new { ErrorCode = 1 });
        }

        /// <summary>
        /// Checks whether the path lies inside any folder from Environment.SpecialFolder.
        /// </summary>
        private bool IsSpecialFolder(String path)
        {
            if (String.IsNullOrEmpty(path))
            {
                return false;
            }
            // FullName turns a relative path into an absolute one, based on the process's current
            // directory, before the comparisons.
            var dir = new System.IO.DirectoryInfo(path);
            foreach (Environment.SpecialFolder s in Enum.GetValues(typeof(Environment.SpecialFolder)))
            {
                var specialFolderPath = Environment.GetFolderPath(s);
                if (specialFolderPath != String.Empty && dir.FullName.StartsWith(specialFolderPath, StringComparison.InvariantCultureIgnoreCase))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
