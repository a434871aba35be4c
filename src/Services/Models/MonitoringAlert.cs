using System;

namespace LANDETRO.WebMonitor.UI.Services.Models
{
    /// <summary>
    /// Service-side counterpart of Areas.Settings.Models.MonitoringAlert, mapped by AutoMapper (see MvcApplication.InitMapper).
    /// </summary>
    public class MonitoringAlert : AdvancedAlert
    {
        public LANDETRO.WebMonitor.UI.Areas.Settings.Models.MonitoringAlertTrigger MonitoringAlertTrigger { get; set; }
    }
}
