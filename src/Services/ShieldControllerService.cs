using System;
using Stubs.Servers;

namespace LANDETRO.WebMonitor.UI.Services
{
    /// <summary>
    /// Control of the shield, the engine's redirection of traffic to the transparent proxy.
    /// </summary>
    public class ShieldControllerService
    {
        public bool IsActive()
        {
            return ShieldControl.IsActive;
        }

        public void StartRedirection()
        {
            ShieldControl.StartRedirection();
        }

        public void StopRedirection()
        {
            ShieldControl.StopRedirection();
        }
    }

    /// <summary>
    /// The shield refused to start or stop redirection.
    /// </summary>
    public class ShieldException : Exception
    {
        public ShieldException(string message) : base(message)
        {
        }
    }
}
