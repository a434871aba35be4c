/*
 * View model of a single notification. AutoMapper fills it from the service model for the grid and
 * for confirmation dialogs.
 */
namespace LANDETRO.WebMonitor.UI.Areas.NotificationCenter.Models
{
    using System;
    using LANDETRO.WebMonitor.UI.Models;

    public class Notification
    {
        public long Id { get; set; }

        public DateTime DateTime { get; set; }

        public NotificationType Type { get; set; }

        public string Message { get; set; }

        public string Details { get; set; }

        public bool IsApproved { get; set; }
    }    
}
