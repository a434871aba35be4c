/*
 * On/off flags for each dashboard widget. A new instance has every flag false, since bool defaults
 * to false. AllEnabled returns a fresh instance with all sixteen flags set to true.
 */
namespace LANDETRO.WebMonitor.UI.Areas.Dashboard.Models
{
    public class WidgetSettings
    {
        public bool SystemPolicyStatus { get; set; }

        public bool RealTimeMonitorStatistics { get; set; }

        public bool WebsiteCategoryLookup { get; set; }

        public bool TopUsersByBandwidth { get; set; }

        public bool TopCategoriesByBandwidth { get; set; }

        public bool TopSitesByBandwidth { get; set; }

        public bool BandwidthGraph { get; set; }

        public bool TopUsersByActivity { get; set; }

        public bool TopCategoriesByActivity { get; set; }

        public bool TopSitesByActivity { get; set; }

        public bool ActivityGraph { get; set; }

        public bool TopUsersByFilteredActivity { get; set; }

        public bool FilteredActivityStatistics { get; set; }

        public bool TopBlockedUsers { get; set; }

        public bool TopBlockedCategories { get; set; }

        public bool TopBlockingPolicies { get; set; }

        /// <summary>
        /// Each read builds a new object, so a caller may change the result without affecting later
        /// reads. A flag added to the class stays false here unless it is also added to the
        /// initializer.
        /// </summary>
        public static WidgetSettings AllEnabled
        {
            get
            {
                // The initializer lists the flags in a different order from their declarations, so
                // check by name, not position, when adding or removing one.
                return new WidgetSettings()
                {
                    ActivityGraph = true,
                    BandwidthGraph = true,
                    FilteredActivityStatistics = true,
                    RealTimeMonitorStatistics = true,
                    SystemPolicyStatus = true,
                    TopCategoriesByActivity = true,
                    TopCategoriesByBandwidth = true,
                    TopUsersByActivity = true,
                    TopUsersByBandwidth = true,
                    TopSitesByActivity = true,
                    TopSitesByBandwidth = true,
                    TopUsersByFilteredActivity = true,
                    WebsiteCategoryLookup = true,
                    TopBlockedUsers = true,
                    TopBlockedCategories = true,
                    TopBlockingPolicies = true
                };
            }
        }
    }
}
