using System;

namespace LANDETRO.WebMonitor.UI.Services.Models
{
    /// <summary>
    /// A Windows account and its password, for the product's services to run under.
    /// </summary>
    public class Credentials
    {
        public string UserName { get; set; }
        public string Password { get; set; }
    }

    /// <summary>
    /// The account's password is not the one given.
    /// </summary>
    public class WrongPasswordException : Exception
    {
    }

    /// <summary>
    /// No such account.
    /// </summary>
    public class UserNotFoundException : Exception
    {
    }

    /// <summary>
    /// The account is not a member of the administrators.
    /// </summary>
    public class UserNotAnAdministratorException : Exception
    {
    }
}
