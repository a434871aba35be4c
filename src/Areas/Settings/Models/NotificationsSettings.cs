using System.Collections.Generic;
using LANDETRO.WebMonitor.UI.Infrastructure;

namespace LANDETRO.WebMonitor.UI.Areas.Settings.Models
{
    /// <summary>
    /// The mail server and addresses that notifications are sent with. The user name and password
    /// are required when the server requires authentication (the controller drops them otherwise).
    /// </summary>
    public class NotificationsSettings
    {
        public string FromEmailAddress { get; set; }
        public IEnumerable<string> AdministrativeEmails { get; set; }
        public string SMTPServer { get; set; }
        public int SMTPPort { get; set; }
        public bool RequiresAuthentication { get; set; }
        [WebMonitorRequired]
        public string Username { get; set; }
        [WebMonitorRequired]
        public string Password { get; set; }
        public bool EnableSSL { get; set; }
    }
}
