namespace LANDETRO.WebMonitor.UI.Services.Models
{
    /// <summary>
    /// A report's period; Custom uses the filter's start and end dates.
    /// </summary>
    public enum ReportDateRangeType
    {
        Today,
        Yesterday,
        ThisWeek,
        LastWeek,
        ThisMonth,
        LastMonth,
        Custom
    }

    /// <summary>
    /// Which traffic a report covers: all of it, downloads (bandwidth) or allowed requests
    /// (activity), uploads (bandwidth) or filtered requests (activity).
    /// </summary>
    public enum ReportOnData
    {
        All,
        DownloadAllowed,
        UploadFiltered
    }

    /// <summary>
    /// Policy actions a report can be limited to.
    /// </summary>
    public enum ReportPolicyAction
    {
        Blocked,
        Limited,
        Warned
    }

    /// <summary>
    /// Policy types a report can be limited to.
    /// </summary>
    public enum ReportPolicyType
    {
        Download,
        Filter,
        Security
    }
}
