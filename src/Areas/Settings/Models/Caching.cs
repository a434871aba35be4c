/*
 * Cache settings: an on/off flag, a size from 1 to int.MaxValue, and a path that has no validation
 * attributes.
 */
using LANDETRO.WebMonitor.UI.Infrastructure;
namespace LANDETRO.WebMonitor.UI.Areas.Settings.Models
{
    public class Caching
    {
        [WebMonitorRequired]
        public bool Enabled { get; set; }

        [WebMonitorRequired]
        [WebMonitorRange(1, int.MaxValue)]
        public int Size { get; set; }
        
        public string Path { get; set; }
    }
}
