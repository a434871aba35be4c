/*
 * Serves the partial views and AJAX endpoints for the security-engine settings pages. Each action
 * either reads state from SecurityEnginesSettingsService or AutoUpdateService and maps it into a
 * view model from Areas.Settings.Models, or writes a posted value back through the same services.
 * Engine-specific actions convert the AutoUpdateEntity chosen in the UI with ToEngineType before
 * calling the services. Auto-update writes read the engine data, change one field and save the
 * whole EngineSettings, so fields the request does not carry keep their stored values. The
 * controller holds no state between requests.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using LANDETRO.WebMonitor.UI.Areas.Settings.Models;
using LANDETRO.WebMonitor.UI.Helpers;
using LANDETRO.WebMonitor.UI.Infrastructure;
using ControllerBase = LANDETRO.WebMonitor.UI.Infrastructure.ControllerBase;
using LANDETRO.WebMonitor.UI.Models;
using LANDETRO.WebMonitor.UI.Services;
using LANDETRO.WebMonitor.UI.Services.Models;
using Resources;

namespace LANDETRO.WebMonitor.UI.Areas.Settings.Controllers
{
    [ViewSettingsAuthorize]
    public class SecurityEnginesController : ControllerBase
    {
        public ActionResult SecurityEngines()
        {
            // The flag itself is the partial view's model, so the view receives only a bool.
            bool sendNotification = AutoUpdateService.GetNotifySuccessfulUpdatesForSecEngines();

            return PartialView(sendNotification);
        }

        public ActionResult WebGrade()
        {
            bool sendNotification = AutoUpdateService.GetNotifySuccessfulUpdatesForWebgrade();

            return PartialView(sendNotification);
        }
       /// <summary>
       /// A zero duration with VaryByParam "*" stops a cached copy from being reused, so the form
       /// reflects values saved a moment earlier.
       /// </summary>
       [OutputCache(Duration = 0, VaryByParam = "*")]
        [HttpGet]
        public ActionResult KasperskySettings()
        {
            var settings = SecurityEnginesSettingsService.GetKasperskySettings();

            // The service layer and the area each have a KasperskyDetails type with the same three
            // flags, and both namespaces are imported, so the fully qualified name selects the
            // area view model.
            var viewModel = new LANDETRO.WebMonitor.UI.Areas.Settings.Models.KasperskyDetails
            {
                BlockCorrupted = settings.BlockCorrupted,
                BlockPasswordProtected = settings.BlockPasswordProtected,
                BlockSuspicious = settings.BlockSuspicious
            };

            return PartialView(viewModel);
        }

        [AjaxOnly]
        public ActionResult SaveKasperskyDetails(LANDETRO.WebMonitor.UI.Areas.Settings.Models.KasperskyDetails settings)
        {
            // This is the GET mapping in reverse. The JSON result is true whenever the service
            // call returns; an exception from the service propagates instead.
            SecurityEnginesSettingsService.SetKasperskySettings(new Services.Models.KasperskyDetails()
                {
                    BlockCorrupted = settings.BlockCorrupted,
                    BlockPasswordProtected = settings.BlockPasswordProtected,
                    BlockSuspicious = settings.BlockSuspicious
                });
            
            return Json(true);
        }

        /// <summary>
        /// Only four engine types read their on/off state and auto-update data. For any other type
        /// the defaults stay, so the panel shows disabled, interval 0 and version NA, while
        /// licensing is still queried.
        /// </summary>
        public ActionResult Engine(AutoUpdateEntity type)
        {
            
            bool isEngineEnabled = false;
            bool isAutoUpdateEnabled = false;
            int updateCheckInterval = 0;
            long engineVersion = 0;

            // WebGrade is not in this list; its panel is built by WebGradeEngine.
            if ((type == AutoUpdateEntity.ScriptDefenses) || (type == AutoUpdateEntity.Kaspersky) || (type == AutoUpdateEntity.ThreatTrack) || (type == AutoUpdateEntity.AntiPhishing))
                {
                isEngineEnabled = SecurityEnginesSettingsService.GetState(type.ToEngineType());
                var settings = AutoUpdateService.GetAutoUpdateEngineData(type.ToEngineType());

                isAutoUpdateEnabled = settings.EngineSettings.Enabled;
                updateCheckInterval = settings.EngineSettings.CheckInterval;
                engineVersion = settings.UpdateStatus.LastLocalEngineVersion;  
                }


            var viewModel = new SecurityEnginesModel
                {
                    EngineType = type,
                    IsEngineEnabled = isEngineEnabled,
                    IsEngineAutoUpdateEnabled = isAutoUpdateEnabled,
                    IsEngineLicensed = IsAutoUpdateEntityLicensed(type),
                    EngineVersion = engineVersion == 0 ? Resources.Resources.NA : engineVersion.ToString(),
                    UpdateCheckInterval = updateCheckInterval
                };

            return PartialView(viewModel);
        }

        /// <summary>
        /// Works like Engine but is fixed to WebGrade, always queries the services, and also
        /// reports whether online lookup is enabled.
        /// </summary>
        public ActionResult WebGradeEngine()
        {
            bool isEngineEnabled = false;
            bool isAutoUpdateEnabled = false;
            int updateCheckInterval = 0;

            isEngineEnabled = SecurityEnginesSettingsService.GetState(AutoUpdateEntity.WebGrade.ToEngineType());
            var settings = AutoUpdateService.GetAutoUpdateEngineData(AutoUpdateEntity.WebGrade.ToEngineType());

            isAutoUpdateEnabled = settings.EngineSettings.Enabled;
            updateCheckInterval = settings.EngineSettings.CheckInterval;

            var viewModel = new WebGradeEngineModel
            {

                IsEngineEnabled = isEngineEnabled,
                IsEngineAutoUpdateEnabled = isAutoUpdateEnabled,
                IsLicensed = IsAutoUpdateEntityLicensed(AutoUpdateEntity.WebGrade),
                UpdateCheckInterval = updateCheckInterval,
                IsOnlineLookupEnabled = SecurityEnginesSettingsService.IsWebGradeOnlineLookupEnabled(),
                EngineVersion = settings.UpdateStatus.LastLocalEngineVersion == 0 ? Resources.Resources.NA : settings.UpdateStatus.LastLocalEngineVersion.ToString()
            };

            return PartialView(viewModel);
        }


        [AjaxOnly]
        public void UpdateNow(AutoUpdateEntity type)
        {
            AutoUpdateService.StartUpdateForEngine(type.ToEngineType());
        }

        [AjaxOnly]
        public void CancelUpdate(AutoUpdateEntity type)
        {
            AutoUpdateService.CancelUpdateForEngine(type.ToEngineType());
        }

        [AjaxOnly]
        public ActionResult GetAllEngineUpdateStatus()
        {
            var elements = new List<EngineDetails>();
            // Every AutoUpdateEntity value except ProductUpdates is reported, so a new enum member
            // joins the status list without a change here.
            foreach (AutoUpdateEntity value in Enum.GetValues(typeof(AutoUpdateEntity)))
            {
                if (value != AutoUpdateEntity.ProductUpdates)
                {
                    elements.Add(GetEngineUpdateStatus(value));
                }
            }

            return Json(new { status = elements });
        }

        

        [AjaxOnly]
        public void AVEnginesSuccessfullAUNotifications(bool sendNotification)
        {
            AutoUpdateService.SetNotifySuccessfulUpdatesForSecEngines(sendNotification);
        }

        [AjaxOnly]
        public void WebGradeSuccessfullUpdateNotifications(bool sendNotification)
        {
            AutoUpdateService.SetNotifySuccessfulUpdatesForWebgrade(sendNotification);
        }

        [AjaxOnly]
        public void WebGradeUseOnlyLocalDatabase(bool isOnlineLookupEnabled)
        {
            SecurityEnginesSettingsService.SetWebGradeOnlineLookup(isOnlineLookupEnabled);
        }

        /// <summary>
        /// Only Enabled is changed; the interval and notification flag are written back exactly as
        /// they were read. This is the only action here that requires POST and an anti-forgery
        /// token.
        /// </summary>
        [AjaxOnly]
        [HttpPost, ValidateAntiForgeryToken]
        public void UpdateAUState(bool active, AutoUpdateEntity type)
        {
            var engine = AutoUpdateService.GetAutoUpdateEngineData(type.ToEngineType());
            engine.EngineSettings.Enabled = active;
            AutoUpdateService.SetAutoUpdateSettings(engine.EngineType, engine.EngineSettings);
        }

        [AjaxOnly]
        public void TurnEngineOnOff(bool active, AutoUpdateEntity type)
        {
            // A WebGrade request returns without changing anything.
            if (type != AutoUpdateEntity.WebGrade)
            {
                SecurityEnginesSettingsService.SetState(type.ToEngineType(), active);
            }
        }

        [AjaxOnly]
        public JsonResult SetCheckInterval(SecurityEnginesModel data)
        {
            // Validation applies SecurityEnginesModel's attributes, so an interval of 0 or 6000
            // gives result false and nothing is saved.
            if (ModelState.IsValid)
            {
                var currEngine = AutoUpdateService.GetAutoUpdateEngineData(data.EngineType.ToEngineType());
                currEngine.EngineSettings.CheckInterval = data.UpdateCheckInterval;

                // The updated values are copied into a new EngineSettings with just these three
                // fields; posting 60, for example, stores interval 60 and keeps the stored Enabled
                // and notification values.
                var settings = new Services.Models.EngineSettings
                    {
                        CheckInterval = currEngine.EngineSettings.CheckInterval,
                        Enabled = currEngine.EngineSettings.Enabled,
                        NotifySuccessfullUpdates = currEngine.EngineSettings.NotifySuccessfullUpdates
                    };

                AutoUpdateService.SetAutoUpdateSettings(data.EngineType.ToEngineType(), settings);

                return Json(new { result = true });
            }

            return Json(new { result = false });
        }
    }
}
