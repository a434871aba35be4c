namespace LANDETRO.WebMonitor.UI.Services.Models
{
    /// <summary>
    /// A stored report definition as listed: name, template flag, schedule and last run.
    /// </summary>
    public class ReportBase
    {
        public string ID { get; set; }
        public string SourceID { get; set; }
        public string Name { get; set; }
        public string ScheduleString { get; set; }
        public string ReportPeriodString { get; set; }
        public string LastRun { get; set; }
        public bool Template { get; set; }
        public bool Starred { get; set; }
    }
}
