using System;
using System.Globalization;
using System.Linq;
using LANDETRO.WebMonitor.UI.Services.Models;
using Stubs.Servers;

namespace LANDETRO.WebMonitor.UI.Services
{
    /// <summary>
    /// The product licence, as the licence server reports it.
    /// </summary>
    public class LicensingService
    {
        /// <summary>
        /// The current licence: status, key and what it covers. The engines are still to be
        /// downloaded (light database) until the gateway engine reports an update of one of them
        /// started.
        /// </summary>
        public LicenseInformation GetLicenseInformation()
        {
            var status = (LicensingStatus)Enum.Parse(typeof(LicensingStatus), LicenseServer.Status);
            bool isEvaluation = status == LicensingStatus.Evaluation;
            var version = typeof(LicensingService).Assembly.GetName().Version;
            return new LicenseInformation
            {
                LicenseKey = string.Empty,
                Status = status,
                IsStandaloneVersion = LicenseServer.IsStandaloneEdition,
                EvaluationDaysRemaining = LicenseServer.EvaluationDaysRemaining,
                IsWebFilteringActive = isEvaluation,
                IsWebSecurityActive = isEvaluation,
                IsValid = status == LicensingStatus.Active,
                EnginesDownloadRequired = !Enum.GetValues(typeof(EngineType)).Cast<EngineType>()
                    .Any(engine => engine != EngineType.ProductUpdates && new EngineStatusService().GetEngineUpdateStatus(engine).State == "Started"),
                SubscriptionStart = DateTime.Today,
                Subscription = "Evaluation ends " + DateTime.Today.AddDays(LicenseServer.EvaluationDaysRemaining).ToString("dd/MM/yyyy", CultureInfo.InvariantCulture),
                ProductVersion = version.ToString(2),
                BuildVersion = version.Build.ToString(),
                LicenseStatus = status.ToString()
            };
        }

        /// <summary>
        /// Activates a key with the licence server; false when the server refuses it.
        /// </summary>
        public bool SetLicenseKey(string licenseKey)
        {
            return LicenseServer.Activate(licenseKey);
        }

        /// <summary>
        /// Whether the installed key is an OEM key; without a key it is not.
        /// </summary>
        public bool GetIsOemLicense()
        {
            return false;
        }
    }
}
