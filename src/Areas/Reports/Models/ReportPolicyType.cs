/*
 * Policy kinds a report can select, with no None member.
 */
namespace LANDETRO.WebMonitor.UI.Areas.Reports.Models
{
    public enum ReportPolicyType 
    {
        Download,
        Filter,
        Security
    }
}
