namespace LANDETRO.WebMonitor.UI.Areas.Settings.Models
{
    public class WebCategorizationViewModel
    {
        /// <summary>
        /// This holds a single switch that turns online lookup on or off.
        /// </summary>
        public bool OnlineLookupEnabled { get; set; }
    }
}
