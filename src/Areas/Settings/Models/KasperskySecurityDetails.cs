/*
 * Three independent flags for the suspicious, corrupted and hidden triggers.
 */
namespace LANDETRO.WebMonitor.UI.Areas.Settings.Models
{
    public class KasperskySecurityDetails
    {
        public bool IsSuspiciousTriggerEnabled { get; set; }
        public bool IsCorruptedTriggerEnabled { get; set; }
        public bool IsHiddenTriggerEnabled { get; set; }
    }
}
