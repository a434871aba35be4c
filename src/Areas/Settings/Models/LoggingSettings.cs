/*
 * Both retention values must be supplied and lie between 1 and 10000, enforced by the project's
 * WebMonitor validation attributes.
 */
using LANDETRO.WebMonitor.UI.Infrastructure;

namespace LANDETRO.WebMonitor.UI.Areas.Settings.Models
{
    public class LoggingSettings
    {
        [WebMonitorRange(1, 10000)]
        [WebMonitorRequired]
        public int RetentionDays { get; set; }

        [WebMonitorRequired]
        [WebMonitorRange(1, 10000)]
        public int DetailedRetentionDays { get; set; }
    }
}
