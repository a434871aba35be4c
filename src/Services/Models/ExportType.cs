namespace LANDETRO.WebMonitor.UI.Services.Models
{
    /// <summary>
    /// File formats a generated report is written in.
    /// </summary>
    public enum ExportType
    {
        PDF,
        XLS,
        DOC
    }
}
