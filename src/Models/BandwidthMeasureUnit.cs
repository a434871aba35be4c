/*
 * Byte units from B up to TB, in ascending order.
 */
namespace LANDETRO.WebMonitor.UI.Models
{
    public enum BandwidthMeasureUnit
    {
        B,
        KB,
        MB,
        GB,
        TB,
    }
}
