/*
 * Settings for notifying the breaching user and administrators. Both message texts are required
 * and capped at 255 characters.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using LANDETRO.WebMonitor.UI.Infrastructure;
using Resources;
using System.Web;
using LANDETRO.WebMonitor.UI.Services.Models;

namespace LANDETRO.WebMonitor.UI.Areas.Settings.Models
{
    public class SecurityNotifications
    {
        public Boolean NotifyBreacher { get; set; }
        [WebMonitorStringLength(255)]
        [WebMonitorRequired]
        [Display(Name = "Breacher Message")]
        public String NotifyBreacherMessage { get; set; }
        public Boolean NotifyAdministrators { get; set; }

        /// <summary>
        /// Existing administrator addresses. EmailToAdd holds a single new address, and validation
        /// messages label it "item".
        /// </summary>
        public IEnumerable<string> NotifyAdministratorsEmails { get; set; }
        [WebMonitorStringLength(255)]
        [Display(Name = "Administrator Message")]
        [WebMonitorRequired]
        public String NotifyAdministratorsMessage { get; set; }
        [UniqueEntry]
        [Display(Name = "item")]
        public String EmailToAdd { get; set; }
    }
}
