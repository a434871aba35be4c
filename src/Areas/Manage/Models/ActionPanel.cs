using LANDETRO.WebMonitor.UI.Services.Models;

namespace LANDETRO.WebMonitor.UI.Areas.Manage.Models
{
    /// <summary>
    /// Holds the action that a policy applies to matching traffic.
    /// </summary>
    public class ActionPanel : PanelBase
    {
        public FilterAction Action { get; set; }

        /// <summary>
        /// Indicates if the "Action" value is a valid value that may be configured for an Access Requests rule
        /// </summary>
        public bool IsEnabledAccessRequest { get; set; }
    }
}
