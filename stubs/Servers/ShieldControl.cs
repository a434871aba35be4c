// Stand-in for the gateway engine's shield service, which redirects the traffic of the
// transparent proxy (a Windows Filtering Platform driver) and can't be had here. It keeps
// whether redirection is started for this process and says this system is supported.
namespace Stubs.Servers
{
    public static class ShieldControl
    {
        private static volatile bool active;

        /// <summary>Whether the shield runs on this operating system.</summary>
        public static bool IsOperatingSystemSupported
        {
            get { return true; }
        }

        /// <summary>Whether redirection is started.</summary>
        public static bool IsActive
        {
            get { return active; }
        }

        public static void StartRedirection()
        {
            active = true;
        }

        public static void StopRedirection()
        {
            active = false;
        }
    }
}
