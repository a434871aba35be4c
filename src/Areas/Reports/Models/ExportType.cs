/*
 * File formats a report can be exported to.
 */
namespace LANDETRO.WebMonitor.UI.Areas.Reports.Models
{
    public enum ExportType
    {
        PDF,
        XLS,
        DOC
    }
}
