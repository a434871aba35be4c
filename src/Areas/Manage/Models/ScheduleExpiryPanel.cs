/*
 * Holds the date and time a policy expires, entered and validated as separate MM/DD/YYYY and HH:mm
 * fields.
 */
using LANDETRO.WebMonitor.UI.Infrastructure;
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace LANDETRO.WebMonitor.UI.Areas.Manage.Models
{
    public class ScheduleExpiryPanel : PanelBase, IPanel
    {
        [DisplayName("Expire Date")]
        [Required]
        [DateValidation("MM/DD/YYYY", ErrorMessageResourceName = "ValidationRequiredDateFormat", ErrorMessageResourceType = typeof(Resources.Resources))]
        public DateTime ExpireDate { get; set; }

        [Required]
        [DateValidation("HH:mm", ErrorMessageResourceName = "ValidationRequiredTimeFormat", ErrorMessageResourceType = typeof(Resources.Resources))]
        [DisplayName("Expire Time")]
        public DateTime ExpireTime { get; set; }

        /// <summary>
        /// Only the date part of ExpireDate and the time part of ExpireTime are compared; both must
        /// be at their defaults, 01/01/0001 and midnight, so an expiry time of 10:00 alone makes
        /// the panel non-empty.
        /// </summary>
        public bool IsEmpty()
        {
            return ExpireDate.Date == default(DateTime).Date && ExpireTime.TimeOfDay == default(DateTime).TimeOfDay;
        }
    }
}
