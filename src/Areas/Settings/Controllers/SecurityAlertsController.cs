/*
 * Lists security alerts and edits one. Index and the GET map service alerts to UI models with
 * AutoMapper, and the POST validates the model and maps it back before saving. Two ajax actions
 * toggle or delete an alert by its int id. A new alert is marked by Id -1.
 */
using System;
using System.Linq;
using System.Web.Mvc;
using AutoMapper;
using LANDETRO.WebMonitor.UI.Areas.Settings.Models;
using LANDETRO.WebMonitor.UI.Infrastructure;
using ControllerBase = LANDETRO.WebMonitor.UI.Infrastructure.ControllerBase;

namespace LANDETRO.WebMonitor.UI.Areas.Settings.Controllers
{
    [ViewSettingsAuthorize]
    public class SecurityAlertsController : ControllerBase
    {
        public ActionResult Index()
        {
            var alerts = AlertSettingsService.GetAlerts(Services.Models.AlertType.Security);
            // Mapping is deferred until the view enumerates the model.
            var model = alerts.Select(a => Mapper.Map<Alert>(a));

            return View(model);
        }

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

        [HttpGet]
        public ActionResult SecurityAlert(int? alertId)
        {
            SecurityAlert securityAlert = null;

            // Without an id, the form starts a new alert with Id -1 and Active set to true.
            if (alertId.HasValue)
            {
                var alert = AlertSettingsService.GetSecurityAlert(alertId.Value);
                securityAlert = Mapper.Map<SecurityAlert>(alert);
            }
            else 
            {
                securityAlert = new SecurityAlert
                {
                    Id = -1,
                    Active = true
                };
            }

            return View(securityAlert);
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult SecurityAlert(SecurityAlert securityAlert)
        {
            // NotifyUserMessage is required on AlertDetails, so when NotifyUser is off its error
            // is dropped.
            if(!securityAlert.NotifyUser)
            {
                ModelState.Remove("NotifyUserMessage");
            }

            //Validate TriggerFor
            if(!securityAlert.TriggerForAP && !securityAlert.TriggerForAV && !securityAlert.TriggerForTT)
            {
                // At least one of the three triggers must be set, and the error is shown under
                // TriggerForAP.
                ModelState.AddModelError("TriggerForAP", Resources.Resources.SecurityEngineRequiredMessage);
            }

            ValidateAlert(securityAlert, ModelState);
            // Id is removed after ValidateAlert runs, so no error under Id can block the save.
            ModelState.Remove("Id");

            if(ModelState.IsValid)
            {
                var alertModel = Mapper.Map<Services.Models.SecurityAlert>(securityAlert);
                // A successful save redirects to Index. Any exception is handled by the helper,
                // and the posted model is shown again.
                try
                {
                    AlertSettingsService.UpdateSecurityAlert(alertModel);
                    return RedirectToAction("Index");
                }
                catch (Exception e)
                {
                    HandleSettingsException(e);
                    return View(securityAlert);
                }
            }

            return View(securityAlert);
        }
    }
}
