namespace LANDETRO.WebMonitor.UI.Services.Models
{
    /// <summary>
    /// The column a list is ordered by.
    /// </summary>
    public enum SortColumn
    {
        DateTime,
        Type,
        Message,
        AgentIp,
        AgentVersion,
        LastRequest,
        // The activity and search-term grids and logs.
        Default,
        WebRequests,
        SurfTime,
        FilteredCount,
        UsersCount,
        SitesCount,
        AvgTime,
        SearchTerm,
        Time,
        UserName,
        SearchEngineName,
        SearchTermName,
        PoliciesCount,
        ActivityPolicyName,
        ActivityPolicyAction,
        ActivityPolicyType,
        FilteredType,
        Blocked,
        Limited,
        Warned,
        FilteredSecurity,
        FilteredFilter,
        FilteredDownload,
        FilteredByPolicyPoliciesCount,
        FilteredByPolicyUsersCount,
        RequestIP,
        FilteredAction,
        FilteredReputationIndex,
        FilteredTimestamp,
        FilteredRequestUserName,
        FilteredRequestIP,
        PolicyName
    }
}
