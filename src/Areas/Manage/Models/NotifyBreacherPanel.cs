/*
 * Holds the breacher notification message, up to 2048 characters, with flags for whether it was
 * updated and whether it is configured.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace LANDETRO.WebMonitor.UI.Areas.Manage.Models
{
    public class NotifyBreacherPanel : PanelBase, IPanel
    {
        [StringLength(2048, ErrorMessageResourceName = "NotificationMessageToLong", ErrorMessageResourceType = typeof(Resources.Resources))]
        [DisplayName("Message")]
        public string BreacherMessage { get; set; }

        public bool IsMessageUpdated { get; set; }

        public bool IsConfigured { get; set; }

        /// <summary>
        /// Null, empty or whitespace-only messages count as empty.
        /// </summary>
        public bool IsEmpty()
        {
            return string.IsNullOrWhiteSpace(BreacherMessage);
        }
    }
}
