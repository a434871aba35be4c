using System;

namespace LANDETRO.WebMonitor.UI.Services.Models
{
    /// <summary>
    /// State of the product licence as the licence check reports it.
    /// </summary>
    public enum LicensingStatus
    {
        Uninitialized,
        Evaluation,
        OnTrial,
        ExpiredEvaluation,
        EvaluationExpired,
        Active,
        CheckFailed,
        MaintenanceExpired,
        Expired,
        Unlicensed,
        Zombie,
        DifferentVersion,
        DifferentEdition
    }

    /// <summary>
    /// The current licence: key, status and what it covers.
    /// </summary>
    [Serializable]
    public class LicenseInformation
    {
        public string LicenseKey { get; set; }
        public LicensingStatus Status { get; set; }
        public bool IsStandaloneVersion { get; set; }
        public bool IsNFRKey { get; set; }
        public int EvaluationDaysRemaining { get; set; }
        public bool IsGracePeriod { get; set; }
        public bool IsWebFilteringActive { get; set; }
        public bool IsWebSecurityActive { get; set; }
        public bool IsValid { get; set; }
        public bool EnginesDownloadRequired { get; set; }
        public DateTime SubscriptionStart { get; set; }
        public string Subscription { get; set; }
        public string TotalUserLicenses { get; set; }
        public string UsedUserLicenses { get; set; }
        public string ProductVersion { get; set; }
        public string BuildVersion { get; set; }
        public string LicenseStatus { get; set; }
    }

    /// <summary>
    /// Engines whose licence is checked separately.
    /// </summary>
    public enum EngineStatusType
    {
        BitDefender,
        Vipre,
        Kaspersky,
        // Names the auto-update page uses for the same three engines.
        VirusScannerOne = BitDefender,
        VirusScannerTwo = Vipre,
        VirusScannerThree = Kaspersky
    }
}
