/*
 * Dashboard policy kinds; ReportViewer.GetPolicyType turns None into null and maps the rest by
 * name.
 */
namespace LANDETRO.WebMonitor.UI.Areas.Dashboard.Models
{
    public enum PolicyType
    {
        None,
        Filter,
        Security,
        Download
    }
}
