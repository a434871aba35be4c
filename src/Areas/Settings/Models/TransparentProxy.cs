/*
 * Form model for transparent proxy settings. The Enabled flag and the port carry
 * WebMonitorRequired. The port also carries PortRange and is labeled Port. The authentication
 * flags and the excluded IP list carry no validation attributes.
 */
using LANDETRO.WebMonitor.UI.Infrastructure;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Web;

namespace LANDETRO.WebMonitor.UI.Areas.Settings.Models
{
    public class TransparentProxy
    {
        [WebMonitorRequired]
        public bool Enabled { get; set; }
        [DisplayName("Port")]
        [WebMonitorRequired]
        [PortRange]
        public int TransparentProxyPort { get; set; }
        public bool InheritGeneralProxyAuthSettings { get; set; }
        public bool AuthenticationEnabled { get; set; }
        public bool BasicAuthenticationEnabled { get; set; }
        public IEnumerable<string> ExcludedIps { get; set; }
    }
}
