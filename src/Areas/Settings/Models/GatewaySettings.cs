/*
 * View model for the gateway settings page: IsActive and SelectedDevice, which holds a device
 * description rather than a device name, are posted back, and the controller fills
 * AvailableDevices for the drop-down.
 */
namespace LANDETRO.WebMonitor.UI.Areas.Settings.Models
{
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using System.Web.Mvc;
    using LANDETRO.WebMonitor.UI.Helpers;
    
    /// <summary>
    /// Gateway general settings model
    /// </summary>
    public class GatewaySettings
    {
        public bool IsActive { get; set; }

        public string SelectedDevice { get; set; }

        public IEnumerable<string> AvailableDevices { get; set; }

        public IEnumerable<InterceptorFilterPolicy> InterceptorPolicies { get; set; }
    }
}
