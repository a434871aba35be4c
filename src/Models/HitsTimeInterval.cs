/*
 * Time buckets for hit counts, from hour up to month.
 */
namespace LANDETRO.WebMonitor.UI.Models
{
    public enum HitsTimeInterval
    {
        Hour,
        Day,
        Week,
        Month
    }
}
