/*
 * General settings form covering download retention, language, anonymization, temporary-whitelist
 * duration, two passwords each with a confirmation field, and a proxy IP list.
 */
using System.ComponentModel.DataAnnotations;
using System.Web.Mvc;
using LANDETRO.WebMonitor.UI.Infrastructure;
using LANDETRO.WebMonitor.UI.Models;

namespace LANDETRO.WebMonitor.UI.Areas.Settings.Models
{
    public class SettingsOptions
    {
        /// <summary>
        /// Accepted from 1 to 10000 and labelled "hours" in messages.
        /// </summary>
        [WebMonitorRange(1, 10000)]
        [Display(Name = "hours")]
        [WebMonitorRequired]
        public int DownloadedFilesRetention { get; set; }

        public Language Language { get; set; }

        public bool AnonymizationEnabled { get; set; }

        [Display(Name = "value")]
        [WebMonitorRequired]
        [WebMonitorRange(1, 10000)]
        public int TemporaryWhitelistHours { get; set; }

        [WebMonitorRequired]
        [Display(Name = "password")]
        public string Password1 { get; set; }

        [Display(Name = "password")]
        [WebMonitorRequired]
        public string Password2 { get; set; }

        /// <summary>
        /// MVC Compare checks that Confirm1 equals Password1 and shows the shared resource message
        /// on a mismatch. Confirm2 works the same way against Password2.
        /// </summary>
        [System.Web.Mvc.Compare("Password1", ErrorMessageResourceType = typeof(Resources.Resources), ErrorMessageResourceName = "OptionsConfirmNotMatchPassword")]
        public string Confirm1 { get; set; }

        [System.Web.Mvc.Compare("Password2", ErrorMessageResourceType = typeof(Resources.Resources), ErrorMessageResourceName = "OptionsConfirmNotMatchPassword")]
        public string Confirm2 { get; set; }

        [ValidIpArray]
        public string ProxyArrayIpAddress { get; set; }
    }
}
