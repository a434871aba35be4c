/*
 * Pairs a network adapter name with the IP addresses offered for it.
 */
namespace LANDETRO.WebMonitor.UI.Areas.Settings.Models
{
    public class LanAdapter
    {
        public string Name { get; set; }

        public string[] AvailableIps { get; set; }
    }
}
