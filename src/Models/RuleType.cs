namespace LANDETRO.WebMonitor.UI.Models
{
    /// <summary>
    /// Kinds of filtering rule, including always allow, always block and temporary access.
    /// </summary>
    public enum RuleType
    {
        Regular,
        Default,
        AlwaysAllow,
        AlwaysBlock,
        TemporaryAllowAccess
    }
}
