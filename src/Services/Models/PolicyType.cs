namespace LANDETRO.WebMonitor.UI.Services.Models
{
    /// <summary>
    /// The kind of a logged policy, in the codes of LoggedPolicies.Type.
    /// </summary>
    public enum PolicyType
    {
        Filter = 1,
        Security = 2,
        Download = 3
    }
}
