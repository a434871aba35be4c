/*
 * Kinds of user entity, which can be a user, a group, or an IP address or range, with values
 * starting at 0.
 */
namespace LANDETRO.WebMonitor.UI.Areas.Settings.Models
{
    public enum UserEntityType
    {
        User = 0,
        Group,
        IpOrIpRange,
    }
}
