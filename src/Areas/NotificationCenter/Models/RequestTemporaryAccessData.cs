/*
 * Holds a notification ID and an expiry time for a temporary access request.
 */
namespace LANDETRO.WebMonitor.UI.Areas.NotificationCenter.Models
{
    using System;

    public class RequestTemporaryAccessData
    {
        public long NotificationID { get; set; }

        public DateTime ExpireAt { get; set; }
    }
}
