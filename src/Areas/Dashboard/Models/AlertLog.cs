/*
 * One alert entry; IsSecurity and IsMonitoring are independent flags, so nothing here stops both,
 * or neither, from being set.
 */
namespace LANDETRO.WebMonitor.UI.Areas.Dashboard.Models
{
    using System;

    public class AlertLog
    {
        public string Name { get; set; }

        public string User { get; set; }

        public string Message { get; set; }

        public DateTime Time { get; set; }

        public bool IsSecurity { get; set; }

        public bool IsMonitoring { get; set; }
    }
}
