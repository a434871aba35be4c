/*
 * Shows and saves the proxy settings on a settings page. The GET action copies the service's proxy
 * settings into the view model and adds the list of local addresses the proxy can listen on. The
 * POST action first adjusts validation to match the enabled features. It checks the excluded
 * addresses and the chained proxy server through NetworkService. It then saves a service object
 * that carries only the fields whose feature flag is on. When WPAD is in use, it collects the DNS
 * and DHCP server names for an alert. Two AJAX actions return the available addresses as JSON and
 * test a chained proxy without saving anything.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using LANDETRO.WebMonitor.UI.Areas.Settings.Models;
using LANDETRO.WebMonitor.UI.Common.Extensions;
using LANDETRO.WebMonitor.UI.Infrastructure;
using ControllerBase = LANDETRO.WebMonitor.UI.Infrastructure.ControllerBase;
using ServiceModel = LANDETRO.WebMonitor.UI.Services.Models;
using MvcMiniProfiler;

namespace LANDETRO.WebMonitor.UI.Areas.Settings.Controllers
{
    [ViewSettingsAuthorize]
    public class GeneralController : Infrastructure.ControllerBase
    {
        //
        // GET: /General/

        [HttpGet]
        public ActionResult Index()
        {
            ServiceModel.ProxySettings proxySettings = ProxySettingsService.GetProxySettings();

            // The settings are copied field by field. AvailableIps is not part of the stored
            // settings, so it comes from a separate service call.
            var model = new ProxySettings
            {
                BasicAuthenticationEnabled = proxySettings.BasicAuthenticationEnabled,
                ChainedProxyEnabled = proxySettings.ChainedProxyEnabled,
                ExcludedIps = proxySettings.ExcludedIps,
                ListenOnAll = proxySettings.ListenOnAll,
                Port = proxySettings.Port,
                ProxyAuthenticationEnabled = proxySettings.ProxyAuthenticationEnabled,
                ProxyPassword = proxySettings.ProxyPassword,
                ProxyPort = proxySettings.ProxyPort,
                ProxyServer = proxySettings.ProxyServer,
                ProxyUseCurrentCredentials = proxySettings.ProxyUseCurrentCredentials,
                ProxyUsername = proxySettings.ProxyUsername,
                PublishIpInWpad = proxySettings.PublishIpInWpad,
                Server = proxySettings.Server,
                UseWpad = proxySettings.UseWpad,
                AvailableIps = ProxySettingsService.GetAvailableProxyIps()
            };

            return View(model);
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult Index(ProxySettings proxySettings)
        {
            // IpToAdd is never allowed to block a save. Removing its ModelState entry also drops
            // any binding errors on it.
            ModelState.Remove("IpToAdd");
            // Excluded addresses are only checked when proxy authentication is on. A null or empty
            // list skips the loop.
            if (proxySettings.ProxyAuthenticationEnabled && proxySettings.ExcludedIps != null && proxySettings.ExcludedIps.Any())
            {
                foreach (var ip in proxySettings.ExcludedIps)
                {
                    // Each address the network service rates as Invalid adds its own error under
                    // the same key, so two bad entries give two messages.
                    if (NetworkService.GetPolicyUserType(ip, true) == ServiceModel.PolicyUserType.Invalid)
                    {
                        this.ModelState.AddModelError("ExcludedIps", Resources.Resources.ValidationInvalidIP);
                    }
                }
            }
            // With chaining off, the four chained-proxy fields are ignored, so any binding or
            // required-field errors on them are removed to keep them from blocking the save.
            if (!proxySettings.ChainedProxyEnabled)
            {
                ModelState.Remove("ProxyServer");
                ModelState.Remove("ProxyPort");
                ModelState.Remove("ProxyUsername");
                ModelState.Remove("ProxyPassword");
            }
            else
            {
                if (NetworkService.GetPolicyUserType(proxySettings.ProxyServer, true) == ServiceModel.PolicyUserType.Invalid)
                {
                    this.ModelState.AddModelError("ProxyServer", Resources.Resources.ValidationInvalidIP);
                }
                // Using the current credentials makes the posted user name and password
                // irrelevant, so their errors are dropped.
                if (proxySettings.ProxyUseCurrentCredentials)
                {
                    ModelState.Remove("ProxyUsername");
                    ModelState.Remove("ProxyPassword");
                }
                if (ProxySettingsService.GetAvailableProxyIps().Contains(proxySettings.ProxyServer))
                {
                    this.ModelState.AddModelError("ProxyServer", Resources.Resources.ChainedProxyLocalAddress);
                }
            }

            if (ModelState.IsValid)
            {
                // Only the core fields are always copied. Fields of a disabled feature keep their
                // type defaults in the saved object.
                var settings = new ServiceModel.ProxySettings
                {
                    Server = proxySettings.Server,
                    Port = proxySettings.Port,
                    ListenOnAll = proxySettings.ListenOnAll,
                    UseWpad = proxySettings.UseWpad,
                    ProxyAuthenticationEnabled = proxySettings.ProxyAuthenticationEnabled,
                    ChainedProxyEnabled = proxySettings.ChainedProxyEnabled
                };
                if (proxySettings.UseWpad)
                {
                    settings.PublishIpInWpad = proxySettings.PublishIpInWpad;
                }
                if (proxySettings.ProxyAuthenticationEnabled)
                {
                    settings.BasicAuthenticationEnabled = proxySettings.BasicAuthenticationEnabled;
                    settings.ExcludedIps = proxySettings.ExcludedIps;
                }
                if (proxySettings.ChainedProxyEnabled)
                {
                    settings.ProxyServer = proxySettings.ProxyServer;
                    settings.ProxyPort = proxySettings.ProxyPort;
                    settings.ProxyUseCurrentCredentials = proxySettings.ProxyUseCurrentCredentials;
                    // Credentials are only saved when they are actually used for the chained
                    // proxy.
                    if (!proxySettings.ProxyUseCurrentCredentials)
                    {
                        settings.ProxyUsername = proxySettings.ProxyUsername;
                        settings.ProxyPassword = proxySettings.ProxyPassword;
                    }
                }

                try
                {
                    ProxySettingsService.SetProxySettings(settings);
                    if (proxySettings.UseWpad)
                    {
                        // WPAD addresses are read only after SetProxySettings returned without
                        // throwing.
                        var wpadAddresses = ProxySettingsService.GetWpadAddresses();

                        // Where and Select are deferred, so these sequences are only evaluated
                        // when the view enumerates them.
                        proxySettings.WpadDnsServers = wpadAddresses.Where(s => s.WPADIPAddressType == ServiceModel.WPADIPAddressType.Dns).Select(s => s.Name);
                        proxySettings.WpadDhcpServers = wpadAddresses.Where(s => s.WPADIPAddressType == ServiceModel.WPADIPAddressType.Dhcp).Select(s => s.Name);
                        // ShowWpadAlert is set only on a successful save with WPAD on. In every
                        // other path, it is either unset or false.
                        ViewBag.ShowWpadAlert = true;
                    }
                }

                catch (Exception e)
                {
                    // On failure, the error goes through the shared handler and the page is shown
                    // again with the posted values.
                    this.HandleSettingsException(e);
                    ViewBag.ShowWpadAlert = false;
                }
            }

            // The address list is refreshed on every path, valid or not, because the same view is
            // rendered again instead of redirecting.
            proxySettings.AvailableIps = ProxySettingsService.GetAvailableProxyIps();
            return View(proxySettings);
        }

        [AjaxOnly]
        public ActionResult GetAvailableIps()
        {
            var availableIps = ProxySettingsService.GetAvailableProxyIps();
            // The address strings are wrapped in a SelectList so the client can rebuild its
            // drop-down from the JSON.
            return new JsonResult { Data = new SelectList(availableIps) };
        }

        [AjaxOnly]
        public ActionResult TestChainedProxy(ChainedProxyData proxyData)
        {
            // Both messages are always sent, and the client chooses one based on IsValid.
            string success = Resources.Resources.ProxyChainingOK;
            string failure = Resources.Resources.ProxyChainingTestFailed;

            // Only the chaining fields are filled in, and the test runs against these posted
            // values, not the saved settings.
            var isWorking = ProxySettingsService.TestProxyChaining(new ServiceModel.ProxySettings
            {
                ChainedProxyEnabled = proxyData.Enabled,
                ProxyServer = proxyData.Name,
                ProxyPassword = proxyData.Password,
                ProxyPort = proxyData.Port,
                ProxyUseCurrentCredentials = proxyData.UseCurrentCredentials,
                ProxyUsername = proxyData.UserName
            });

            return this.Json(new
                                 {
                                     IsValid = isWorking,
                                     SuccessMessage = success,
                                     ErrorMessage = failure
                                 });
        }
    }
}
