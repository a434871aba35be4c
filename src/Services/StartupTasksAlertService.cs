namespace LANDETRO.WebMonitor.UI.Services
{
    /// <summary>
    /// Tasks the administrator is reminded of after setup.
    /// </summary>
    public class StartupTasksAlertService
    {
    }
}
