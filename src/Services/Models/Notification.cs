using System;

namespace LANDETRO.WebMonitor.UI.Services.Models
{
    /// <summary>
    /// Kind of a notification the gateway raised; TemporaryAllowRequest is a user's request for
    /// temporary access to a blocked site, waiting for the administrator's decision.
    /// </summary>
    public enum NotificationType
    {
        Info,
        Success,
        Warning,
        Critical,
        TemporaryAllowRequest
    }

    /// <summary>
    /// A notification of the notification centre.
    /// </summary>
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
