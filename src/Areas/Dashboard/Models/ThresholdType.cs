/*
 * Kinds of threshold a limit can use: none, time or bandwidth.
 */
namespace LANDETRO.WebMonitor.UI.Areas.Dashboard.Models
{
    public enum ThresholdType
    {
        None,
        Time,
        Bandwidth
    }
}
