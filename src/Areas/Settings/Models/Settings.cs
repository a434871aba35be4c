/*
 * Defines two view models: the flags a proxy connection diagram needs alongside the network
 * configuration, and the settings page model that SettingsController.Index fills.
 */
using LANDETRO.WebMonitor.UI.Infrastructure;
using LANDETRO.WebMonitor.UI.Services;
using LANDETRO.WebMonitor.UI.Services.Models;

namespace LANDETRO.WebMonitor.UI.Areas.Settings.Models
{
    public class ProxyConnectionDiagramModel
    {
        public NetworkConfiguration NetworkConfiguration { get; set; }

        public bool IsWPADEnabled { get; set; }

        public bool IsHttpsEnabled { get; set; }

        public bool IsFBirdInUse { get; set; }

        public bool IsForTransparentSection { get; set; }
    }

    public class SettingsModel
    {
        public bool IsForPostInstall { get; set; }

        public bool IsStandaloneVersion { get; set; }
    }
}
