/*
 * Dashboard policy outcomes; ReportViewer.GetActionType maps each member to a reporter ActionType.
 */
using System.Web;

namespace LANDETRO.WebMonitor.UI.Areas.Dashboard.Models
{
    public enum PolicyAction
    {
        None,
        Blocked,
        Limited,
        Warned,
        WarnedAndContinue
    }
}
