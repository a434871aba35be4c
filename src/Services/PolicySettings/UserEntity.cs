namespace LANDETRO.WebMonitor.UI.Services.PolicySettings
{
    /// <summary>
    /// An entry of the list a policy applies to.
    /// </summary>
    public class UserEntity
    {
        public string Value { get; set; }
        public UserEntityType EntityType { get; set; }
    }

    /// <summary>
    /// Kind of a policy's list entry.
    /// </summary>
    public enum UserEntityType
    {
        ADGroup,
        DomainUser,
        IPAddressRange
    }
}
