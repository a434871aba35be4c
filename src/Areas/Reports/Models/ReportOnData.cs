/*
 * Which data a report covers: all, allowed downloads or filtered uploads.
 */
namespace LANDETRO.WebMonitor.UI.Areas.Reports.Models
{
    public enum ReportOnData
    {
        All,
        DownloadAllowed,
        UploadFiltered
    }
}
