/*
 * Alert details plus three trigger flags; the POST action requires at least one to be set.
 */
namespace LANDETRO.WebMonitor.UI.Areas.Settings.Models
{
    public class SecurityAlert : AlertDetails
    {
        public bool TriggerForAV { get; set; }
        public bool TriggerForAP { get; set; }
        public bool TriggerForTT { get; set; }
    }
}
