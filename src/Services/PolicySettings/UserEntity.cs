namespace LANDETRO.WebMonitor.UI.Services.PolicySettings
{
    /// <summary>
    /// One entry of the accounts and addresses a policy applies to.
    /// </summary>
    public class UserEntity
    {
        public string Value { get; set; }
        public UserEntityType EntityType { get; set; }
    }

    /// <summary>
    /// What a policy entry names.
    /// </summary>
    public enum UserEntityType
    {
        ADGroup,
        DomainUser,
        IPAddressRange
    }
}
