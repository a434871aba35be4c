namespace LANDETRO.WebMonitor.UI.Services.Models
{
    /// <summary>
    /// Which warnings and tutorials of the policy pages the console shows, and whether the policy
    /// list hides disabled policies; kept as one set. Out of the box every warning and tutorial
    /// shows; ShowWarningForProxyAuthOff holds the "do not show again" choice of that warning.
    /// </summary>
    public class WarningModalShowFlags
    {
        public WarningModalShowFlags()
        {
            ShowWarningForDefaultPolicy = true;
            ShowWarningForWhitelist = true;
            ShowWarningForBlacklist = true;
            ShowEditPolicyTutorial = true;
            ShowManagePoliciesTutorial = true;
            ShowCreatePolicyTutorial = true;
        }

        public bool ShowWarningForDefaultPolicy { get; set; }
        public bool ShowWarningForWhitelist { get; set; }
        public bool ShowWarningForBlacklist { get; set; }
        public bool ShowEditPolicyTutorial { get; set; }
        public bool ShowManagePoliciesTutorial { get; set; }
        public bool ShowCreatePolicyTutorial { get; set; }
        public bool ShowWarningForProxyAuthOff { get; set; }
        public bool HideDisabledPolicies { get; set; }
    }

    /// <summary>
    /// A search engine the gateway recognizes.
    /// </summary>
    public class SearchEngine
    {
        public string Name { get; set; }
    }
}
