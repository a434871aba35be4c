// Stand-in for IIS's integrated Windows sign-in (HttpRequest.LogonUserIdentity), which Mono
// does not implement. Every request is signed in as the one account that the appSetting
// "WindowsSignInAccount" of Web.config names, with the SID the directory stand-in gives it.
using System.Configuration;
using System.Security.Principal;

namespace Stubs.Servers
{
    public class SignedInIdentity
    {
        public string Name { get; set; }
        public SecurityIdentifier User { get; set; }
    }

    public static class WindowsSignIn
    {
        // Read once: a change of Web.config restarts the application anyway.
        private static readonly string accountName = ConfigurationManager.AppSettings["WindowsSignInAccount"];

        /// <summary>The signed-in account; its SID is null when the directory does not know it.</summary>
        public static SignedInIdentity Identity
        {
            get
            {
                DirectoryAccount account = DirectoryServer.Find(accountName);
                return new SignedInIdentity
                {
                    Name = accountName,
                    User = account == null || account.Sid == null ? null : new SecurityIdentifier(account.Sid)
                };
            }
        }
    }
}
