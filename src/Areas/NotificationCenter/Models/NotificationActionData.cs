/*
 * Carries the targeted notification IDs, the invalid user names and the requested action into
 * ConfirmDialog, which passes them back in its model.
 */
namespace LANDETRO.WebMonitor.UI.Areas.NotificationCenter.Models
{
    using System;
    using System.Collections.Generic;

    [Serializable]
    public class NotificationActionData
    {
        public IEnumerable<long> ID { get; set; }

        public IEnumerable<string> InvalidUsers { get; set; }

        public NotificationAction NotificationAction { get; set; }
    }
}
