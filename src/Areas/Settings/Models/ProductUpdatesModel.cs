/*
 * Describes a weekly product-update schedule: a day of the week and a DateTime for the time, plus
 * enable and success-notification flags.
 */
using System;

namespace LANDETRO.WebMonitor.UI.Areas.Settings.Models
{
    public class ProductUpdatesModel
    {
        public bool IsEnabled { get; set; }

        public DayOfWeek ProductUpdateDayOfWeek { get; set; }

        public DateTime ProductUpdateTime { get; set; }

        public bool SendSuccessfullUpdatesNotifications { get; set; }
    }
}
