/*
 * Notification kinds that run from info to critical, plus temporary allow requests.
 */
namespace LANDETRO.WebMonitor.UI.Models
{
    public enum NotificationType
    {
        Info,
        Success,
        Warning,
        Critical,
        TemporaryAllowRequest
    }
}
