/*
 * Pairs an engine's enabled flag with its licensed flag; both start false.
 */
using LANDETRO.WebMonitor.UI.Models;

namespace LANDETRO.WebMonitor.UI.Areas.Manage.Models
{
    public class AvStatus
    {      
        public bool IsEnabled { get; set; }       

        public bool IsLicensed { get; set; }
    }
}
