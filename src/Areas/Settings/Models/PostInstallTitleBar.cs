/*
 * Carries the step text and exit-button flag that SettingsController.PostInstallTitleBar fills.
 */
namespace LANDETRO.WebMonitor.UI.Areas.Settings.Models
{
    public class PostInstallTitleBar
    {
        public string Description { get; set; }

        public bool ShowExit { get; set; }
    }
}
