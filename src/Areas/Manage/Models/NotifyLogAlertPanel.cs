namespace LANDETRO.WebMonitor.UI.Areas.Manage.Models 
{
    /// <summary>
    /// Counts as configured only while IsEnabled is true.
    /// </summary>
    public class NotifyLogAlertPanel : PanelBase, IPanel
    {

        /// <summary>
        /// Has the service been enabled in this policy.
        /// </summary>
        public bool IsEnabled { get; set; }

        public bool IsEmpty()
        {
            return !IsEnabled;
        }
    }
}
