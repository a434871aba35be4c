/*
 * Lists the two ways a top list can be ranked: users or bandwidth.
 */
namespace LANDETRO.WebMonitor.UI.Areas.Home.Models
{
    public enum TopMetric
    {
        ByUsers,
        ByBandwidth
    }
}
