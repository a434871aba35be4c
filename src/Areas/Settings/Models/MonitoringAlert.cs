/*
 * An advanced alert with categories, plus one MonitoringAlertTrigger value.
 */
namespace LANDETRO.WebMonitor.UI.Areas.Settings.Models
{
    public class MonitoringAlert : AdvancedAlert
    {
        public MonitoringAlertTrigger MonitoringAlertTrigger { get; set; }
    } // MonitoringAlert class
} // Settings namespace
