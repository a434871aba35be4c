/*
 * Holds the text, validity flag and action data that the ConfirmDialog action builds for a
 * confirmation partial.
 */
namespace LANDETRO.WebMonitor.UI.Areas.NotificationCenter.Models
{
    public class ConfirmDialog
    {
        public string Header { get; set; }

        public string DetailsContent { get; set; }

        public string MessageContent { get; set; }

        public bool IsValid { get; set; }

        public NotificationActionData NotificationActionData { get; set; }
    }
}
