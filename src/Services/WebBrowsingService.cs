using LANDETRO.WebMonitor.UI.Services.Dal;

namespace LANDETRO.WebMonitor.UI.Services
{
    /// <summary>
    /// Web browsing quotas of the users.
    /// </summary>
    public class WebBrowsingService
    {
        /// <summary>
        /// Starts a quota policy's counting again, for one user or (with an empty user) for all.
        /// </summary>
        public void ResetWebBrowsingData(string policyName, string user)
        {
            Database.Execute("DELETE FROM QuotaUsage WHERE PolicyName = @p0 AND (@p1 = '' OR UserName = @p1)", policyName, user);
        }
    }
}
