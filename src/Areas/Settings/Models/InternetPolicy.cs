/*
 * Policy edit model that adds who the policy applies to and how breaches are reported. It holds a
 * target list, a flag and message for notifying the breacher, and a flag, email list and message
 * for notifying administrators.
 */
using System.Collections.Generic;
using LANDETRO.WebMonitor.UI.Infrastructure;
using System.ComponentModel.DataAnnotations;

namespace LANDETRO.WebMonitor.UI.Areas.Settings.Models
{
    /// <summary>
    /// Class containing additional fields for policy editing
    /// </summary>
    public class InternetPolicy : Policy
    {
        public IEnumerable<string> ApplyPolicyTo { get; set; }

        /// <summary>
        /// Only UserToAdd carries ValidEntry; EmailToAdd is checked for uniqueness alone.
        /// </summary>
        [Display(Name = "value")]
        [UniqueEntry]
        [ValidEntry]
        public string UserToAdd { get; set; }

        [Display(Name = "item")]
        [UniqueEntry]
        public string EmailToAdd { get; set; }

        public bool NotifyBreacher { get; set; }

        /// <summary>
        /// Both messages are required and limited to 255 characters even when the matching Notify
        /// flag is false, because the attributes do not refer to the flags.
        /// </summary>
        [Display(Name = "Breacher Message")]
        [WebMonitorRequired]
        [WebMonitorStringLength(255)]
        public string NotifyBreacherMessage { get; set; }

        public bool NotifyAdministrators { get; set; }

        public IEnumerable<string> NotifyAdministratorsEmails { get; set; }

        [Display(Name = "Administrator Message")]
        [WebMonitorRequired]
        [WebMonitorStringLength(255)]
        public string NotifyAdministratorsMessage { get; set; }
    }
}
