/*
 * Manages automatic product updates through AutoUpdateService, always for
 * EngineType.ProductUpdate. Index reads the engine settings and the notification flag into a view
 * model. Small AjaxOnly actions toggle, reschedule, start or cancel the update, and each change is
 * a read-modify-write of the stored engine settings. GetUpdateStatus returns the status inside an
 * Engines list.
 */
using LANDETRO.WebMonitor.UI.Areas.Settings.Models;
using LANDETRO.WebMonitor.UI.Infrastructure;
using ControllerBase = LANDETRO.WebMonitor.UI.Infrastructure.ControllerBase;
using LANDETRO.WebMonitor.UI.Models;
using LANDETRO.WebMonitor.UI.Services.Models;
using System;
using System.Collections.Generic;
using System.Web.Mvc;
using DayOfWeek = System.DayOfWeek;

namespace LANDETRO.WebMonitor.UI.Areas.Settings.Controllers
{
    public class ProductUpdatesController : ControllerBase
    {
        public ActionResult Index()
        {
            EngineData engineData = AutoUpdateService.GetAutoUpdateEngineData(EngineType.ProductUpdate);

            ProductUpdatesModel settings = new ProductUpdatesModel
            {
                IsEnabled = engineData.EngineSettings.Enabled,
                ProductUpdateDayOfWeek = engineData.EngineSettings.DayOfWeek,
                ProductUpdateTime = engineData.EngineSettings.RunAt
            };

            settings.SendSuccessfullUpdatesNotifications = AutoUpdateService.GetNotifySuccessfulAppliedPatches();
            return PartialView(settings);
        }

        [AjaxOnly]
        public void TurnProductUpdatesOnOff(bool active)
        {
            // The full EngineData is read so its own EngineType and settings can be written back
            // with only Enabled changed.
            EngineData settings = AutoUpdateService.GetAutoUpdateEngineData(EngineType.ProductUpdate);
            settings.EngineSettings.Enabled = active;
            AutoUpdateService.SetAutoUpdateSettings(settings.EngineType, settings.EngineSettings);
        }

        [AjaxOnly]
        public void SuccessfullUpdateNotifications(bool sendNotification)
        {
            AutoUpdateService.SetNotifySuccessfulAppliedPatches(sendNotification);
        }

        [AjaxOnly]
        public void UpdateNow()
        {
            AutoUpdateService.StartUpdateForEngine(EngineType.ProductUpdate);
        }

        [AjaxOnly]
        public void CancelUpdate()
        {
            AutoUpdateService.CancelUpdateForEngine(EngineType.ProductUpdate);
        }

        [AjaxOnly]
        public ActionResult GetUpdateStatus()
        {
            // The list holds only the product-update status, but the response keeps the Engines
            // array shape.
            var engines = new List<EngineDetails>();

            var productUpdatesModel = GetEngineUpdateStatus(AutoUpdateEntity.ProductUpdates);
            engines.Add(productUpdatesModel);

            return Json(new
             {
                 Engines = engines
             });
        }

        [AjaxOnly]
        public void SetUpdatesDay(DayOfWeek day)
        {
            EngineSettings settings = AutoUpdateService.GetAutoUpdateSettings(EngineType.ProductUpdate);
            settings.DayOfWeek = day;
            // Setting the day also resets WeeksInterval to 1, so the schedule becomes weekly. For
            // example, a stored interval of 2 with Friday chosen becomes every Friday.
            settings.WeeksInterval = 1;

            AutoUpdateService.SetAutoUpdateSettings(EngineType.ProductUpdate, settings);
        }

        [AjaxOnly]
        public void SetUpdatesTime(DateTime time)
        {
            EngineSettings settings = AutoUpdateService.GetAutoUpdateSettings(EngineType.ProductUpdate);
            settings.RunAt = time;
            // Changing the time resets the interval to weekly in the same way as changing the day.
            settings.WeeksInterval = 1;
            AutoUpdateService.SetAutoUpdateSettings(EngineType.ProductUpdate, settings);
        }
    }
}
