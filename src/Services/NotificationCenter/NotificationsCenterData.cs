using System;

namespace LANDETRO.WebMonitor.UI.Services.NotificationCenter
{
    /// <summary>
    /// One notification (access request) a decision applies to.
    /// </summary>
    public class AccessApprovalAlertData
    {
        public long AlertID { get; set; }
    }

    /// <summary>
    /// A decision on notifications: which ones, and until when an approved access lasts.
    /// </summary>
    public class NotificationsCenterData
    {
        public AccessApprovalAlertData[] AccessApprovalAlerts { get; set; }
        public DateTime ExpiresAt { get; set; }
    }
}
