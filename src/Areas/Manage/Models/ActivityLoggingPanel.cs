/*
 * Holds activity logging switches; the panel counts as empty whenever logging is off, whatever the
 * full-URL flag says.
 */
namespace LANDETRO.WebMonitor.UI.Areas.Manage.Models 
{
    public class ActivityLoggingPanel : PanelBase, IPanel
    {
        public bool IsEnabled { get; set; }

        public bool IsFullUrlEnabled { get; set; }

        public bool IsEmpty()
        {
            return !IsEnabled;
        }
    }    
}
