namespace LANDETRO.WebMonitor.UI.Services.Models
{
    /// <summary>
    /// The search-engine options that other settings pages change.
    /// </summary>
    public class SearchEnginesSettingsModel
    {
        public bool IsGoogleHttpsRedirectEnabled { get; set; }
    }
}
