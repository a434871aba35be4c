using LANDETRO.WebMonitor.UI.Models;

namespace LANDETRO.WebMonitor.UI.Areas.Manage.Models
{
    /// <summary>
    /// Shared context given to every panel for the views to read.
    /// </summary>
    public class PanelBase
    {
        /// <summary>
        /// This is used to determine if the panel is used on the remote rule edit page.
        /// </summary>
        public bool IsPanelForRemotePolicy { get; set; }

        public RuleType RuleType { get; set; }

        public bool IsWebProxyAuthEnabled {get; set; }

        public bool IsTransparentAuthEnabled { get; set; }

        public bool IsStandaloneVersion { get; set; }
    }
}
