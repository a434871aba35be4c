/*
 * Display model for license details. Total and used license counts are kept as strings, while the
 * remaining count is a nullable integer with ShowRemaining as a separate switch.
 */
namespace LANDETRO.WebMonitor.UI.Areas.Settings.Models
{
    public class LicenseInformation
    {
        public string LicenseKey { get; set; }

        public bool IsValid { get; set; }

        public string ProductVersion { get; set; }

        public string BuildVersion { get; set; }

        public string LicenseStatus { get; set; }

        public string SubscriptionEnd { get; set; }

        public string TotalUserLicenses { get; set; }

        public string UsedUserLicenses { get; set; }

        public int? RemainingUserLicenses { get; set; }

        public bool ShowRemaining { get; set; }
        
        public bool IsOemLicense { get; set; }
    }
}
