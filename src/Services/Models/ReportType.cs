namespace LANDETRO.WebMonitor.UI.Services.Models
{
    /// <summary>
    /// A report's kind (Bandwidth, Activity, Security), and the lists of report entries: General
    /// is every report, Starred the user's marked ones.
    /// </summary>
    public enum ReportType
    {
        General,
        Starred,
        Bandwidth,
        Activity,
        Security
    }
}
