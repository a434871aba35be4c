/*
 * Shows, saves and tests relay settings through RelaySettingsService, with every action creating
 * its own service instance and sharing no state. The GET Index copies the stored settings into a
 * view model. The POST Index maps the posted model to the service model with AutoMapper and saves
 * it when validation passes. If validation fails, it rebuilds the view model from the stored
 * settings instead. Two Ajax endpoints return small JSON objects with numeric codes: one tests
 * posted settings without saving them, and the other reports the stored relay's state.
 */
using System.Web.Mvc;
using AutoMapper;
using LANDETRO.WebMonitor.UI.Services.RelaySettings;
using Resources;
using LANDETRO.WebMonitor.UI.Areas.Settings.Models;
using LANDETRO.WebMonitor.UI.Infrastructure;
using ControllerBase = LANDETRO.WebMonitor.UI.Infrastructure.ControllerBase;
using LANDETRO.WebMonitor.UI.Services;
using LANDETRO.WebMonitor.UI.Services.Models;

namespace LANDETRO.WebMonitor.UI.Areas.Settings.Controllers
{
    [ViewSettingsAuthorize]
    public class RelaySettingsController : ControllerBase
    {
        public ActionResult Index()
        {
            var relaySettingsService = new RelaySettingsService();

            var settingsFromService = relaySettingsService.GetRelaySettings();
            var viewModel = new RelaySettingsModel
            {
                RelayName = settingsFromService.RelayName,
                RelayPort = settingsFromService.RelayPort,
                isEnabled = settingsFromService.RelayIsEnabled
            };

            return View(viewModel);
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult Index(RelaySettingsModel relaySettings)
        {
            // The mapping runs before the validity check, but its result is only used in the valid
            // branch.
            var serviceRelaySettings = Mapper.Map<LANDETRO.WebMonitor.UI.Services.Models.RelaySettings>(relaySettings);

            // Stored settings are read on every post, but they only feed the invalid branch below.
            var getSettings = (new RelaySettingsService()).GetRelaySettings();

            if (ModelState.IsValid)
            {
                var settingsService = new RelaySettingsService();
                settingsService.SetRelaySettings(serviceRelaySettings);
            }
            else
            {
                relaySettings = new RelaySettingsModel
                    {
                        RelayName = getSettings.RelayName,
                        RelayPort = getSettings.RelayPort,
                        isEnabled = getSettings.RelayIsEnabled
                    };
                return View(relaySettings);
            }

            // Redirecting after a successful save means a browser refresh repeats the GET rather
            // than the POST.
            return RedirectToAction("Index");
        }

        [AjaxOnly]
        public ActionResult CheckRelayConnection(RelaySettingsModel relaySettings)
        {
            var relaySettingsService = new RelaySettingsService();
            
            var settings = Mapper.Map<LANDETRO.WebMonitor.UI.Services.Models.RelaySettings>(relaySettings);
            var status = relaySettingsService.CheckRelaySettings(settings);

            // Status codes: -1 means the settings are invalid, 2 means they are valid but the key
            // check failed, 1 means valid and up to date, and 0 means valid but outdated. The key
            // check comes first, so a relay that is up to date but has a bad key reports 2.
            if (status.IsValid)
            {
                if (!status.IsEncryptionKeyValid)
                {
                    return Json(new {status = 2, message = Resources.Resources.InvalidServerID});
                }
                if (status.IsUpToDate)
                {
                    return Json( new { status = 1, message = Resources.Resources.ValidRelaySettings});
                }
                return Json(new {status = 0, message = Resources.Resources.OutdatedRelay});

            }


            return Json(new { status = -1, message = Resources.Resources.InvalidRelaySettings });
        }


        [AjaxOnly]
        public ActionResult GetRelayStatus()
        {
            var relaySettingsService = new RelaySettingsService();
            var relayStatus = relaySettingsService.GetRelayStatus();

            // Status is 1 for enabled and 0 for disabled, and encryptionKey reuses the code scheme
            // of CheckRelayConnection. AllowGet is needed because JsonResult refuses GET requests
            // by default.
            if (relayStatus.IsEnabled)
            {
                if (relayStatus.IsValid)
                {
                    if (!relayStatus.IsEncryptionKeyValid)
                    {
                        return Json(new { status = 1, message = Resources.Resources.Enabled, encryptionKey = 2}, JsonRequestBehavior.AllowGet);
                    }

                    if (relayStatus.IsUpToDate)
                    {
                        
                        return Json(new { status = 1, message = Resources.Resources.Enabled, encryptionKey = 1 }, JsonRequestBehavior.AllowGet);
                    }

                    return Json(new { status = 1, message = Resources.Resources.Enabled, encryptionKey = 0 }, JsonRequestBehavior.AllowGet);
                    
                }

                return Json(new { status = 1, message = Resources.Resources.Enabled, encryptionKey = -1 }, JsonRequestBehavior.AllowGet);
            }

            // The disabled response has no encryptionKey property, so callers must handle it being
            // absent.
            return Json(new {status = 0, message = Resources.Resources.Disabled}, JsonRequestBehavior.AllowGet);
        }
    }
}
