/*
 * Time scales for insights, from hourly up to monthly.
 */
namespace LANDETRO.WebMonitor.UI.Models
{
    public enum InsightTimeScale
    {
        Hourly,
        Daily,
        Weekly,
        Monthly
    }
}
