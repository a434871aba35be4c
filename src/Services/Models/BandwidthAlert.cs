/*
 * A bandwidth alert definition: AdvancedAlert's categories plus content types, with its trigger
 * and filter typed by the Settings-area models themselves rather than by service-side
 * counterparts.
 */
using System;
using System.Collections.Generic;

namespace LANDETRO.WebMonitor.UI.Services.Models
{
    /// <summary>
    /// Service-side counterpart of Areas.Settings.Models.BandwidthAlert, mapped by AutoMapper (see MvcApplication.InitMapper).
    /// </summary>
    public class BandwidthAlert : AdvancedAlert
    {
        public IEnumerable<string> ContentTypes { get; set; }
        /// <summary>
        /// This type and the next come from Areas.Settings.Models, so both layers share them.
        /// </summary>
        public LANDETRO.WebMonitor.UI.Areas.Settings.Models.BandwidthAlertTrigger BandwidthAlertTrigger { get; set; }
        public LANDETRO.WebMonitor.UI.Areas.Settings.Models.BandwidthAlertFilter BandwidthAlertFilter { get; set; }
    }
}
