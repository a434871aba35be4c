// Stand-in for the vendor's update server, which can't be had here: it knows no build newer than
// the installed one.
namespace Stubs.Servers
{
    public static class UpdateServer
    {
        /// <summary>A build the server offers.</summary>
        public class Build
        {
            public string ProductVersion { get; set; }
            public string BuildVersion { get; set; }
            public string Url { get; set; }
        }

        /// <summary>The newest build offered for the installed one, or null when it is the newest.</summary>
        public static Build GetNewerBuild(string productVersion, string buildVersion)
        {
            return null;
        }
    }
}
