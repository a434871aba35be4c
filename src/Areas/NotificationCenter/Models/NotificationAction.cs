/*
 * Actions on notifications, for single items, for all items or for invalid ones.
 */
namespace LANDETRO.WebMonitor.UI.Areas.NotificationCenter.Models
{
    public enum NotificationAction
    {
        Approve,
        Delete,
        ApproveAll,
        DeleteAll,
        DeleteInvalid
    }
}
