/*
 * Selects between the current week and the one before it.
 */
namespace LANDETRO.WebMonitor.UI.Areas.Insights.Models
{
    public enum WeekType
    {
        ThisWeek,
        PreviousWeek
    }
}
