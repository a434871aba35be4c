namespace LANDETRO.WebMonitor.UI.Services.Models
{
    /// <summary>
    /// An entry of the list of users a policy applies to.
    /// </summary>
    public class UserEntity
    {
        public string Value { get; set; }
        public UserEntityType EntityType { get; set; }
    }

    /// <summary>
    /// What a policy's user entry names.
    /// </summary>
    public enum UserEntityType
    {
        DomainUser,
        ADGroup,
        IPAddressRange
    }
}
