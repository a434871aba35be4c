namespace LANDETRO.WebMonitor.UI.Services
{
    /// <summary>
    /// The remote filtering agents.
    /// </summary>
    public class AgentsInfoService
    {
    }
}
