/*
 * Shared page state inherited by the dashboard page models. It holds view type selectors, a time
 * scale and grid position, and a refresh interval. It also carries drill-down IDs and names,
 * optional policy and threshold filters, and flags for anonymization and filter reset. The class
 * is Serializable, and derived models such as ActivityData carry the attribute too, as binary
 * serialization needs it on each class in the hierarchy.
 */
namespace LANDETRO.WebMonitor.UI.Models
{
    using LANDETRO.WebMonitor.UI.Areas.Dashboard.Models;
    using System;

    [Serializable]
    public class PageData
    {
        public BandwidthType BandwidthType { get; set; }

        public ActivityType ActivityType { get; set; }

        public SecurityType SecurityType { get; set; }

        public TrafficType TrafficType { get; set; }

        public TimeScale TimeScale { get; set; }

        public GridType GridType { get; set; }

        public GridSubIndex GridSubIndex { get; set; }

        public int RefreshInterval { get; set; }

        /// <summary>
        /// These int IDs are not nullable, so an unset ID cannot be told apart from an ID of zero.
        /// </summary>
        public int VirusID { get; set; }

        public int PolicyID { get; set; }

        public int CategoryID { get; set; }

        public int DomainID { get; set; }

        public int SiteID { get; set; }

        public int UserID { get; set; }

        public int SearchTermID { get; set; }

        public int SearchEngineID { get; set; }

        /// <summary>
        /// These three are nullable, so null stands apart from every enum value, unlike the int IDs
        /// above.
        /// </summary>
        public PolicyAction? PolicyAction { get; set; }

        public PolicyType? PolicyType { get; set; }

        public ThresholdType? ThresholdType { get; set; }

        /// <summary>
        /// Each name is kept beside its matching ID, and nothing here keeps the pair in step.
        /// </summary>
        public string CategoryName { get; set; }

        public string DomainName { get; set; }

        public string SiteName { get; set; }

        public string UserName { get; set; }

        /// <summary>
        /// The secured-activity drill-down: web category, application category and application.
        /// </summary>
        public int WebCategoryID { get; set; }

        public int AppCategoryID { get; set; }

        public int ApplicationID { get; set; }

        public bool IsAnonymizationEnabled { get; set; }

        /// <summary>
        /// Set by the insights' drill-down links: the page starts from the link's own filters, not
        /// from those kept in the session.
        /// </summary>
        public bool ClearPreviousFilters { get; set; }
    }
}
