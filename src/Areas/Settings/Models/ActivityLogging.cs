/*
 * Groups retention and anonymization settings into one model for the activity-logging form.
 */
namespace LANDETRO.WebMonitor.UI.Areas.Settings.Models
{
    public class ActivityLogging
    {
        public LoggingSettings LoggingSettings { get; set; }

        public AnonimizationSettings AnonimizationSettings { get; set; }
    }
}
