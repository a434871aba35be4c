/*
 * Carries page settings for policy editing: empty-list state, edit URL, remote mode and tutorial
 * visibility.
 */
namespace LANDETRO.WebMonitor.UI.Areas.Manage.Models
{
    public class PolicySettingsConfig
    {
        public bool IsPoliciesListEmpty { get; set; }

        public string EditUrl { get; set; }

        public bool IsRemote { get; set; }

        public bool ShowListPolicyEditTutorial { get; set; }
    }
}
