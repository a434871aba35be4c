namespace LANDETRO.WebMonitor.UI.Common.Settings
{
    /// <summary>
    /// A user name or an IP address of a settings list.
    /// </summary>
    public class SettingsUser
    {
        public string Name { get; set; }
        public bool IsUser { get; set; }
    }
}
