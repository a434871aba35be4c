namespace LANDETRO.WebMonitor.UI.Services.Models
{
    /// <summary>
    /// Kind of a policy rule; members match LANDETRO.WebMonitor.UI.Models.RuleType by name.
    /// </summary>
    public enum RuleType
    {
        Regular,
        Default,
        AlwaysAllow,
        AlwaysBlock,
        TemporaryAllowAccess
    }

    /// <summary>
    /// What a policy does with the traffic it matches.
    /// </summary>
    public enum FilterAction
    {
        Allow,
        Block,
        Warn,
        PassThrough
    }

    /// <summary>
    /// Kind of a whitelist entry.
    /// </summary>
    public enum WhitelistPolicyType
    {
    }

    /// <summary>
    /// How long a temporary whitelist entry stays active.
    /// </summary>
    public enum TemporaryPolicyType
    {
    }
}
