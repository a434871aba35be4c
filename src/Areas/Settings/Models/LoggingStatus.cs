/*
 * Logging states, with Custom and Default beside enabled and disabled.
 */
namespace LANDETRO.WebMonitor.UI.Areas.Settings.Models
{
    public enum LoggingStatus
    {
        Enabled,
        Disabled,
        Custom,
        Default
    }
}
