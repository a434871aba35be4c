/*
 * Time spans an alert can be measured over: hour, day or week.
 */
namespace LANDETRO.WebMonitor.UI.Areas.Settings.Models
{
    public enum AlertTimeInterval
    {
        Hour,
        Day,
        Week
    }
}
