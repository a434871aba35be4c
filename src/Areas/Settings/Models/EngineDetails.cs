/*
 * View model for one engine's update settings and status, built from service-layer engine data by
 * the static factory and checked on postback through its validation attributes.
 */
using LANDETRO.WebMonitor.UI.Infrastructure;
using LANDETRO.WebMonitor.UI.Models;
using LANDETRO.WebMonitor.UI.Services.Models;
using System.ComponentModel;

namespace LANDETRO.WebMonitor.UI.Areas.Settings.Models
{
    public class EngineDetails
    {
        public AutoUpdateEntity AutoUpdateEntity { get; set; }
        public bool AutomaticUpdateEnabled { get; set; }
        /// <summary>
        /// The range starts at 1, so zero and negative values fail validation, and messages label
        /// the field as hours.
        /// </summary>
        [WebMonitorRange(1, int.MaxValue)]
        [WebMonitorRequired]
        [DisplayName("hours")]
        public int TimeSpanUpdateFrequency { get; set; }
        public string GeneralStatus { get; set; }
        public string LicenseStatus { get; set; }
        public bool NotifyAdministrator { get; set; }
        public string UpdateStatus { get; set; }

        /// <summary>
        /// Copies engine data field by field and converts the engine type through the shared
        /// converter. Only the State string of UpdateStatus is kept, and a null engineData or
        /// UpdateStatus throws a NullReferenceException.
        /// </summary>
        public static EngineDetails FromEngineData(EngineData engineData)
        {
            return new EngineDetails
                       {
                           AutomaticUpdateEnabled = engineData.Enabled,
                           AutoUpdateEntity = Helpers.Converter.ToAutoUpdateEntity(engineData.EngineType),
                           TimeSpanUpdateFrequency = engineData.CheckInterval,
                           NotifyAdministrator = engineData.NotifySuccessfullUpdates,
                           GeneralStatus = engineData.GeneralStatus,
                           LicenseStatus = engineData.LicenseStatus,
                           UpdateStatus = engineData.UpdateStatus.State
                       };
        }
    }
}
