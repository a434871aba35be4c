/*
 * The relay name is required and the port must pass PortRange validation; "Port" is the display
 * name used in validation messages.
 */
using System.ComponentModel;
using LANDETRO.WebMonitor.UI.Infrastructure;
using System.ComponentModel.DataAnnotations;

namespace LANDETRO.WebMonitor.UI.Areas.Settings.Models
{
    public class RelaySettingsModel
    {
        public bool isEnabled { get; set; }

        [WebMonitorRequired]
        public string RelayName { get; set; }

        [DisplayName("Port")]
        [PortRange]
        public int RelayPort { get; set; }
    }
}
