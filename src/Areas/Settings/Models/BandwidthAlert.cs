using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using LANDETRO.WebMonitor.UI.Infrastructure;

namespace LANDETRO.WebMonitor.UI.Areas.Settings.Models
{
    /// <summary>
    /// Advanced alert for bandwidth, adding trigger, filter and a list of content types.
    /// </summary>
    public class BandwidthAlert : AdvancedAlert
    {
        public BandwidthAlertTrigger BandwidthAlertTrigger { get; set; }

        public BandwidthAlertFilter BandwidthAlertFilter { get; set; }

        public IEnumerable<string> ContentTypes { get; set; }

        /// <summary>
        /// Provide additional information to determine the type of 
        /// content type added to the content type list.
        /// </summary>
        [UniqueEntry]
        [Display(Name = "Content Type")]
        public string ContentTypeToAdd { get; set; }
    } // BandwidthAlert class
} // Settings namespace
