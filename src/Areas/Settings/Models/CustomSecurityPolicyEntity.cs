/*
 * One security rule for a content type, holding its description, whether it is scanned, whether a
 * download window is shown, and the policy action.
 */
using System.Web;
using LANDETRO.WebMonitor.UI.Models;

namespace LANDETRO.WebMonitor.UI.Areas.Settings.Models
{
    public class CustomSecurityPolicyEntity
    {
        public string ContentType { get; set; }

        public string Description { get; set; }

        public bool IsScanned { get; set; }

        public bool ShowDownloadWindow { get; set; }

        public PolicyActionType PolicyAction { get; set; }
    }
}
