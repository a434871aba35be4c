/*
 * Policy outcomes a report can select; unlike the dashboard enum it has no None.
 */
namespace LANDETRO.WebMonitor.UI.Areas.Reports.Models
{
    public enum ReportPolicyAction
    {
        Blocked,
        Limited,
        Warned
    }
}
