using LANDETRO.WebMonitor.UI.Services.Models;
using Stubs.Servers;

namespace LANDETRO.WebMonitor.UI.Services
{
    /// <summary>
    /// Control of the product's Windows services: the account they run under and their restart.
    /// </summary>
    public class WebMonServiceControllerService
    {
        /// <summary>
        /// Throws when the account is unknown, its password is wrong or it is not an administrator.
        /// </summary>
        public void ValidateAdminCredentials(Credentials credentials)
        {
            switch (ServiceControl.CheckAdministrator(credentials.UserName, credentials.Password))
            {
                case AccountCheck.UnknownUser:
                    throw new UserNotFoundException();
                case AccountCheck.WrongPassword:
                    throw new WrongPasswordException();
                case AccountCheck.NotAnAdministrator:
                    throw new UserNotAnAdministratorException();
            }
        }

        /// <summary>
        /// Gives the account the right to log on as a service.
        /// </summary>
        public void EnableServicePrivilege(Credentials credentials)
        {
            ServiceControl.GrantLogonAsService(credentials.UserName);
        }

        /// <summary>
        /// Runs the product's services under the account.
        /// </summary>
        public void SetServicesCredentials(Credentials credentials)
        {
            ServiceControl.SetServiceAccount(credentials.UserName, credentials.Password);
        }

        public void RestartServices()
        {
            ServiceControl.RestartServices();
        }
    }
}
