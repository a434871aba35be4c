namespace LANDETRO.WebMonitor.UI.Models
{
    /// <summary>
    /// Flags for whether a report can be exported and whether it can be scheduled.
    /// </summary>
    public class ReportExportOption
    {
        public bool CanExport { get; set; }

        public bool CanCreateSchedule { get; set; }
    }
}
