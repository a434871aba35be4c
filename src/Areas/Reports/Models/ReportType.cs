/*
 * Report kinds: starred, bandwidth, activity and security.
 */
namespace LANDETRO.WebMonitor.UI.Areas.Reports.Models
{
    public enum ReportType
    {
        Starred,
        Bandwidth,
        Activity,
        Security
    }
}
