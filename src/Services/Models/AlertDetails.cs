/*
 * Holds an alert's full definition on the service side: the inherited Id, Name and Active, plus
 * its threshold, the entities and user to notify with a message, and its bandwidth interval and
 * types.
 */
using System;
using System.Collections.Generic;

namespace LANDETRO.WebMonitor.UI.Services.Models
{
    /// <summary>
    /// Service-side counterpart of Areas.Settings.Models.AlertDetails, mapped by AutoMapper (see MvcApplication.InitMapper).
    /// </summary>
    public class AlertDetails : Alert
    {
        public long Threshold { get; set; }
        public IEnumerable<string> NotifyEntities { get; set; }
        public bool NotifyUser { get; set; }
        public string NotifyUserMessage { get; set; }
        /// <summary>
        /// These three enums are the Settings area's own types, so both sides of the mapping share
        /// them.
        /// </summary>
        public LANDETRO.WebMonitor.UI.Areas.Settings.Models.AlertTimeInterval AlertTimeInterval { get; set; }
        public LANDETRO.WebMonitor.UI.Areas.Settings.Models.BandwidthAlertThresholdType BandwidthAlertThresholdType { get; set; }
        public LANDETRO.WebMonitor.UI.Areas.Settings.Models.BandwidthAlertType BandwidthAlertType { get; set; }
    }
}
