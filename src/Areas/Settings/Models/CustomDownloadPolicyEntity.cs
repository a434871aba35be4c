/*
 * One download rule that maps a content type and its description to a policy action.
 */
using LANDETRO.WebMonitor.UI.Models;

namespace LANDETRO.WebMonitor.UI.Areas.Settings.Models
{
    public class CustomDownloadPolicyEntity
    {
        public string ContentType { get; set; }

        public string Description { get; set; }

        public PolicyActionType PolicyAction { get; set; }
    }
}
