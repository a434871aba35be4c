namespace LANDETRO.WebMonitor.UI.Services.Models
{
    /// <summary>
    /// How a report's schedule runs; the numbers match Areas.Reports.Models.ReportScheduleType,
    /// which AutoMapper maps by value where the names differ.
    /// </summary>
    public enum ReportScheduleType
    {
        RunOnceOnSetDate = 0,
        Daily,
        Weekly,
        Monthly
    }
}
