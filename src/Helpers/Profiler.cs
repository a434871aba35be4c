using System.Configuration;

namespace LANDETRO.WebMonitor.UI.Helpers
{
    /// <summary>
    /// Profiler Helper
    /// </summary>
    public static class Profiler
    {
        #region Properties

        /// <summary>
        /// Checks if Profiler is enabled
        /// </summary>
        public static bool IsEnabled
        {
            get
            {
                bool isProfilerEnabled = false;

                //Note: This is usually set in the web.config appSettings
                string toEnableProfiler = ConfigurationManager.AppSettings["ProfileQueries"];

                if (toEnableProfiler != null)
                {
                    bool.TryParse(toEnableProfiler, out isProfilerEnabled);
                }

                return isProfilerEnabled;
            }
        }

        #endregion
    }
}
