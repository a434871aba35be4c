using System;

namespace LANDETRO.WebMonitor.UI.Services.Models
{
    /// <summary>
    /// Service-side counterpart of Areas.Settings.Models.SecurityAlert, mapped by AutoMapper (see MvcApplication.InitMapper).
    /// </summary>
    public class SecurityAlert : AlertDetails
    {
        public bool TriggerForAV { get; set; }
        public bool TriggerForAP { get; set; }
        public bool TriggerForTT { get; set; }
    }
}
