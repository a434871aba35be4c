using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace LANDETRO.WebMonitor.UI.Areas.Manage.Models
{
    /// <summary>
    /// Policy panel: the administrators' e-mail addresses to notify on a breach and the message they get.
    /// </summary>
    public class NotifyAdministratorsPanel : PanelBase, IPanel
    {
        public IEnumerable<string> IncludedEmails { get; set; }

        [StringLength(2048, ErrorMessageResourceName = "NotificationMessageToLong", ErrorMessageResourceType = typeof(Resources.Resources))]
        [DisplayName("Message")]
        public string AdminMessage { get; set; }

        public bool IsMessageUpdated { get; set; }

        public bool IsConfigured { get; set; }

        public bool IsEmpty()
        {
            return IncludedEmails == null || !IncludedEmails.GetEnumerator().MoveNext();
        }
    }
}
