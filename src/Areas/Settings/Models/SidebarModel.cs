using LANDETRO.WebMonitor.UI.Models;
namespace LANDETRO.WebMonitor.UI.Areas.Settings.Models
{
    /// <summary>
    /// Base model for sidebar on Settings page 
    /// </summary>
    public class SidebarModel
    {
        /// <summary>
        /// No defaults are set, so the flags start false and the link starts null.
        /// </summary>
        public string SelectItemLink { get; set; }

        public bool IsForPostInstall { get; set; }

        public bool IsStandaloneVersion { get; set; }
    }
}
