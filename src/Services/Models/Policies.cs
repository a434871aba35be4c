namespace LANDETRO.WebMonitor.UI.Services.Models
{
    /// <summary>
    /// Kind of a policy rule; the first five match LANDETRO.WebMonitor.UI.Models.RuleType by name,
    /// the others are the system lists and the remote department rules.
    /// </summary>
    public enum RuleType
    {
        Regular,
        Default,
        AlwaysAllow,
        AlwaysBlock,
        TemporaryAllowAccess,
        Whitelist,
        Blacklist,
        DepartmentRule
    }

    /// <summary>
    /// What a policy does with the traffic it matches.
    /// </summary>
    public enum FilterAction
    {
        Allow,
        Block,
        Warn,
        PassThrough,
        /// <summary>The deny action of access-request rules: the same value as Block.</summary>
        AtionDeny = Block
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
