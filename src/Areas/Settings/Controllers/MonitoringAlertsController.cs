/*
 * Manages monitoring alert settings through an MVC controller. Index lists the monitoring alerts
 * as view models, and two Ajax actions switch an alert on or off or delete it by id. The
 * MonitoringAlert pair shows one alert and saves it. Every path that renders the form first fills
 * ViewBag.Categories from the policy service.
 */
namespace LANDETRO.WebMonitor.UI.Areas.Settings.Controllers
{
    using System.Linq;
    using System.Web.Mvc;
    using AutoMapper;
    using Models;
    using Resources;
    using Services;
    using Infrastructure;
    using Common.Extensions;

    [ViewSettingsAuthorize]
    public class MonitoringAlertsController : Infrastructure.ControllerBase
    {
        public ActionResult Index()
        {
            var rawAlerts = AlertSettingsService.GetAlerts(Services.Models.AlertType.Monitoring);

            var model = rawAlerts.Select(a => Mapper.Map<Models.Alert>(a));

            return this.View(model);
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
        public ActionResult MonitoringAlert(int? alertId)
        {
            Models.MonitoringAlert a = null;

            if (alertId.HasValue)
            {
                var result = AlertSettingsService.GetMonitoringAlert(alertId.Value);
                a = Mapper.Map<Models.MonitoringAlert>(result);
            }
            else
            {
                // A new alert is marked by Id -1 and starts out active.
                a = new Models.MonitoringAlert
                {
                    Id = -1,
                    Active = true
                };
            }

            ViewBag.Categories = this.GetCategories();

            return this.View(a);
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult MonitoringAlert(Models.MonitoringAlert monitoringAlert)
        {
            // A missing or empty category list records an error under "Categories"; otherwise each
            // posted name is HTML-decoded before mapping.
            if (monitoringAlert.Categories.IsNullOrEmpty())
            {
                ModelState.AddModelError("Categories", Resources.CategoryRequiredMessage);
            }
            else
            {
                monitoringAlert.Categories = monitoringAlert.Categories.Select(c => this.Server.HtmlDecode(c));
            }

            // When the user is not notified, any validation error on NotifyUserMessage is dropped,
            // so a blank message cannot block saving.
            if (!monitoringAlert.NotifyUser)
            {
                ModelState.Remove("NotifyUserMessage");
            }

            ValidateAlert(monitoringAlert, this.ModelState);

            // Clearing the Id entry after validation means it can never make the state invalid,
            // for new alerts with Id -1 as well.
            ModelState.Remove("Id");

            if (ModelState.IsValid)
            {
                var mapped = Mapper.Map<Services.Models.MonitoringAlert>(monitoringAlert);

                try
                {
                    AlertSettingsService.UpdateMonitoringAlert(mapped);
                }
                catch (System.Exception e)
                {
                    // A service failure redisplays the form with the posted values instead of
                    // redirecting, so the categories must be reloaded.
                    HandleSettingsException(e);

                    this.ViewBag.Categories = this.GetCategories();

                    return View(monitoringAlert);
                }

                return RedirectToAction("Index");
            }

            this.ViewBag.Categories = this.GetCategories();

            return View(monitoringAlert);
        }

        /// <summary>
        /// Copies only the names of category types and their subtypes into view models.
        /// </summary>
        private System.Collections.Generic.IEnumerable<Models.CategoryType> GetCategories()
        {
            return PolicySettingsService.GetCategoryTypes()
                         .Select(ct => new Models.CategoryType
                         {
                             Name = ct.Name,
                             Subtypes = ct.Subtypes.Select(c => new Models.CategorySubType { Name = c.Name })
                         });
        }
    }
}
