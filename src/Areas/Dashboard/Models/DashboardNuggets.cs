namespace LANDETRO.WebMonitor.UI.Areas.Dashboard.Models
{
    using System;

    /// <summary>
    /// Display form of one summary figure: Value is already text, so formatting happens before it
    /// gets here.
    /// </summary>
    public class NuggetViewModel
    {
        public string Name { get; set; }

        public string Value { get; set; }

        public string Details { get; set; }

        public LANDETRO.WebMonitor.UI.Models.NuggetType Type { get; set; }
    }

    /// <summary>
    /// Summary counts for monitoring. The counts are Int64 to hold large totals; SurfTime is a
    /// plain int with no unit given here.
    /// </summary>
    public class MonitorNuggets
    {
        public Int64 WebrequestsMonitored { get; set; }

        public Int64 WebsitesVisited { get; set; }

        public Int64 UsersMonitored { get; set; }

        public int SurfTime { get; set; }
    }
    
    /// <summary>
    /// Security summary counts, plus whether web security is active, so the view can tell zero
    /// counts from an inactive feature.
    /// </summary>
    public class SecurityNuggets
    {
        public Int64 MaliciousWebsitesBlocked { get; set; }

        public Int64 PhishingWebsitesBlocked { get; set; }

        public Int64 InfectedFilesDetected { get; set; }

        public bool IsWebSecurityActive { get; set; }

    }
        
    /// <summary>
    /// Filtering summary counts, plus whether web filtering is active, for the same reason.
    /// </summary>
    public class FilterNuggets
    {
        public Int64 BlocksCount { get; set; }

        public Int64 WarningsCount { get; set; }

        public Int64 QuarantinedCount { get; set; }

        public bool IsWebFilteringActive { get; set; }
    }

    /// <summary>
    /// Licence, seat and build status. UsedSeats is not checked against LicensedSeats here, so it
    /// may exceed it.
    /// </summary>
    public class ProductStatus
    {
        /// <summary>
        /// Gets or sets if the Web Filter plugin is installed.
        /// </summary>
        public bool WebFilter { get; set; }

        /// <summary>
        /// Gets or sets if the Web Security plugin is installed.
        /// </summary>
        public bool WebSecurity { get; set; }

        /// <summary>
        /// Gets or sets if the license is valid.
        /// </summary>
        public bool ValidLicense { get; set; }

        /// <summary>
        /// Gets or sets the date the license starts.
        /// </summary>
        public DateTime LicenseStart { get; set; }

        /// <summary>
        /// Gets or sets the date the license expires.
        /// </summary>
        public DateTime LicenseExpiry { get; set; }

        /// <summary>
        /// Gets or sets the number of licensed seats.
        /// </summary>
        public int LicensedSeats { get; set; }

        /// <summary>
        /// Gets or sets the number of used seats.
        /// </summary>
        public int UsedSeats { get; set; }

        /// <summary>
        /// Gets or sets the product version.
        /// </summary>
        public string ProductVersion { get; set; }

        /// <summary>
        /// Gets or sets the product build version.
        /// </summary>
        public string BuildVersion { get; set; }

        /// <summary>
        /// Gets or sets is a new build is available.
        /// </summary>
        public bool NewBuildAvailable { get; set; }

        /// <summary>
        /// Gets or sets if the new build is major.
        /// </summary>
        public bool NewBuildIsMajor { get; set; }

        /// <summary>
        /// Gets or sets the new build product version.
        /// </summary>
        public string NewBuildProductVersion { get; set; }

        /// <summary>
        /// Gets or sets the new build version.
        /// </summary>
        public string NewBuildVersion { get; set; }

        /// <summary>
        /// Gets or sets the new build URL.
        /// </summary>
        public string NewBuildUrl { get; set; }

        /// <summary>
        /// Gets or sets the installed version as shown: "version (build: build)".
        /// </summary>
        public string CurrentBuildVersion { get; set; }
    }
}
