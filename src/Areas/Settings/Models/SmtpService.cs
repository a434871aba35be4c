/*
 * Describes an SMTP service choice with server address, port and the UseSll flag.
 */
using LANDETRO.WebMonitor.UI.Services;

namespace LANDETRO.WebMonitor.UI.Areas.Settings.Models
{
    public class SmtpService
    {
        public SmtpServiceName SmtpServiceName { get; set; }

        public string ServerAddress { get; set; }

        public int ServerPort { get; set; }

        public bool UseSll { get; set; }
    }
}
