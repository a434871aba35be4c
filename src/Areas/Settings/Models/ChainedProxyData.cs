/*
 * Chained proxy settings: an on/off flag, a name and port, a username and password, and a flag for
 * using the current credentials.
 */
using System.Web;

namespace LANDETRO.WebMonitor.UI.Areas.Settings.Models
{
    public class ChainedProxyData
    {
        public bool Enabled { get; set; }

        public string Name { get; set; }

        public string Password { get; set; }
        
        public int Port { get; set; }

        public bool UseCurrentCredentials { get; set; }

        public string UserName { get; set; }
    }
}
