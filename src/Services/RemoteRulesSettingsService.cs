namespace LANDETRO.WebMonitor.UI.Services
{
    /// <summary>
    /// The unified policies pushed to the remote agents: the same store and contract as the
    /// gateway's policies, as rows of kind "Remote".
    /// </summary>
    public class RemoteRulesSettingsService : FilterRuleSettingsService
    {
        public RemoteRulesSettingsService() : base("Remote")
        {
        }
    }
}
