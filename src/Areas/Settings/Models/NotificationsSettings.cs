using System.Collections.Generic;

namespace LANDETRO.WebMonitor.UI.Areas.Settings.Models
{
    /// <summary>
    /// The mail server and addresses that notifications are sent with.
    /// </summary>
    public class NotificationsSettings
    {
        public string FromEmailAddress { get; set; }
        public IEnumerable<string> AdministrativeEmails { get; set; }
        public string SMTPServer { get; set; }
        public int SMTPPort { get; set; }
        public bool RequiresAuthentication { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public bool EnableSSL { get; set; }
    }
}
