/*
 * Filter state stored in session: search text and selected types. FilterTypeCounts is filled only
 * on the object sent to the grid view.
 */
namespace LANDETRO.WebMonitor.UI.Areas.NotificationCenter.Models
{
    using System;
    using System.Collections.Generic;
    using System.Web;
    using LANDETRO.WebMonitor.UI.Models;

    [Serializable]
    public class NotificationData
    {
        public Dictionary<NotificationType, int> FilterTypeCounts { get; set; }

        public string SearchText { get; set; }

        public IEnumerable<NotificationType> Filter { get; set; }
    }
}
