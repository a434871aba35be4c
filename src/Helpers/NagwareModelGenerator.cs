/*
 * Builds the view model for the licensing reminder screen from license data and the monitored-user
 * count. NagwareModelGenerator picks a message composer by licensing status, takes its three text
 * parts, and adds computed values: days left, end date, whether expiry is near, whether to show
 * the day count or an over-limit user count, and a purchase link. Each composer returns fixed
 * resource strings. The only one that reads the license is the maintenance-expired composer, which
 * checks the NFR flag.
 */
using System;
using System.Collections.Generic;
using LANDETRO.WebMonitor.UI.Services.Models;

namespace LANDETRO.WebMonitor.UI.Helpers
{
    /// <summary>
    /// Holds the three text parts of one reminder. A property a composer leaves unset stays null.
    /// </summary>
    internal struct NagwareMessage
    {
        public string Headline { get; set; }
        public string FirstParagraph { get; set; }
        public string SecondParagraph { get; set; }
    }

    #region MessageComposersImplementation
    /// <summary>
    /// Used for CheckFailed. It sets only a headline and first paragraph, so SecondParagraph comes
    /// back null.
    /// </summary>
    internal class CheckFailedMessageComposer : NagwareMessageComposer
    {
        public NagwareMessage GetMessage(LicenseInformation information)
        {
            return new NagwareMessage()
            {
                Headline = Resources.Resources.NagwareLicenseKeyRequired,
                FirstParagraph = Resources.Resources.NagwareSubscriptionKeyRequired
            };
        }
    }

    internal class DifferentEditionMessageComposer : NagwareMessageComposer
    {
        public NagwareMessage GetMessage(LicenseInformation information)
        {
            return new NagwareMessage()
            {
                Headline = Resources.Resources.NagwareIncorrectLicense,
                FirstParagraph = Resources.Resources.NagwareDifferentVersionKey,
                SecondParagraph = Resources.Resources.NagwareGetCorrectKey
            };
        }
    }

    internal class DifferentVersionMessageComposer : NagwareMessageComposer
    {
        public NagwareMessage GetMessage(LicenseInformation information)
        {
            return new NagwareMessage()
            {
                Headline = Resources.Resources.NagwareWrongLicenseText,
                FirstParagraph = Resources.Resources.NagwarePreviousVersionKey,
                SecondParagraph = Resources.Resources.NagwareGetUpdatedKey
            };
        }
    }

    internal class ExpiredEvaluationMessageComposer : NagwareMessageComposer
    {
        public NagwareMessage GetMessage(LicenseInformation information)
        {
            return new NagwareMessage()
            {
                Headline = Resources.Resources.NagwareLicenseEvaluationMessage,
                FirstParagraph = Resources.Resources.NagwareEvaluationExpiredText,
                SecondParagraph = Resources.Resources.NagwareEvaluationExpiredMessage
            };
        }
    }

    /// <summary>
    /// Both branches share the headline and first paragraph. Only the closing text differs,
    /// depending on the NFR flag.
    /// </summary>
    internal class ExpiredMaintenanceMessageComposer : NagwareMessageComposer
    {
        public NagwareMessage GetMessage(LicenseInformation information)
        {
            // NFR keys get renewal-only wording. All other keys get the buy-or-renew wording.
            if (information.IsNFRKey)
                return new NagwareMessage()
                {
                    Headline = Resources.Resources.NagwareLicenseExpired,
                    FirstParagraph = Resources.Resources.NagwareMaintenanceExpiredMessage,
                    SecondParagraph = Resources.Resources.NagwareRenewLicenseText
                };

            return new NagwareMessage()
            {
                Headline = Resources.Resources.NagwareLicenseExpired,
                FirstParagraph = Resources.Resources.NagwareMaintenanceExpiredMessage,
                SecondParagraph = Resources.Resources.NagwareBuyOrRenewText
            };
        }
    }

    /// <summary>
    /// Returns empty strings rather than nulls, so statuses that need no reminder still yield blank
    /// text.
    /// </summary>
    internal class EmptyMessageComposer : NagwareMessageComposer
    {
        public NagwareMessage GetMessage(LicenseInformation information)
        {
            return new NagwareMessage()
            {
                FirstParagraph = string.Empty,
                Headline = string.Empty,
                SecondParagraph = string.Empty
            };
        }
    }
    #endregion

    public class NagwareModelGenerator
    {
        /// <summary>
        /// Maps each status to the composer whose message it shows. ComposeNagwareModel reads it
        /// with the indexer, so a status missing here throws KeyNotFoundException.
        /// </summary>
        private Dictionary<LicensingStatus, NagwareMessageComposer> composers;
        public NagwareModelGenerator()
        {
            this.composers = new Dictionary<LicensingStatus, NagwareMessageComposer>();
            this.composers.Add(LicensingStatus.CheckFailed, new CheckFailedMessageComposer());
            this.composers.Add(LicensingStatus.DifferentEdition, new DifferentEditionMessageComposer());
            this.composers.Add(LicensingStatus.DifferentVersion, new DifferentVersionMessageComposer());
            this.composers.Add(LicensingStatus.ExpiredEvaluation, new ExpiredEvaluationMessageComposer());
            this.composers.Add(LicensingStatus.MaintenanceExpired, new ExpiredMaintenanceMessageComposer());
            // Active, Evaluation and Uninitialized each get their own EmptyMessageComposer, so
            // they show no reminder text.
            this.composers.Add(LicensingStatus.Active, new EmptyMessageComposer());
            this.composers.Add(LicensingStatus.Evaluation, new EmptyMessageComposer());
            this.composers.Add(LicensingStatus.Uninitialized, new EmptyMessageComposer());
        }

        public Models.NagwareViewModel ComposeNagwareModel(LicenseInformation licenseInformation, OverviewData totalMonitoredUsers)
        {
            // Starts from placeholder values; the assignments below fill in the properties this
            // screen uses.
            Models.NagwareViewModel model = new Models.NagwareViewModel(null, null, null, null, null, null, false, false, false, false, false, 0L, 0L, 0L);
            model.DaysRemainingToExpiration = GetDaysToExpiration(licenseInformation);
            model.Status = ConvertStatus(licenseInformation.Status, licenseInformation);
            model.EndDate = GetLicenseEndDate(licenseInformation);
            model.IsNfrKey = licenseInformation.IsNFRKey;
            model.IsEvaluationKey = GetIsEvaluationKey(licenseInformation);

            // Uses the indexer, not TryGetValue, so any of the eight registered statuses works and
            // any other status throws.
            NagwareMessage message = this.composers[licenseInformation.Status].GetMessage(licenseInformation);

            // The message parts shift by one slot: Headline fills the first paragraph,
            // FirstParagraph the second, and SecondParagraph the third.
            model.FirstParagraphText = message.Headline;
            model.SecondParagraphText = message.FirstParagraph;
            model.ThirdParagraphText = message.SecondParagraph;
            model.BuyNowLink = this.GetBuyNowLink(licenseInformation.LicenseKey);
            model.IsAboutToExpire = GetIfItIsAboutToExpire(licenseInformation);
            model.ShouldDisplayRemainingDays = GetIfShouldDisplayRemainingDays(licenseInformation);
            model.ShouldDisplayExceedingUserCount = GetIfShouldDisplayExceedingUsersCount(licenseInformation, totalMonitoredUsers);
            model.MaximumAllowedUserCount = licenseInformation.TotalUserLicenses;
            model.CurrentMonitoredUserCount = totalMonitoredUsers.TotalMonitoredUsers;
            // NFR keys never show the buy button, which matches the renewal-only wording their
            // composer picks.
            model.ShowBuyNowButton = !licenseInformation.IsNFRKey;
            return model;
        }

        private bool GetIfShouldDisplayExceedingUsersCount(LicenseInformation licenseInformation, OverviewData totalMonitoredUsers)
        {
            // True only for Active or MaintenanceExpired licenses with strictly more monitored
            // users than licensed ones. For example, 12 users on 10 licenses gives true, and 10 on
            // 10 gives false.
            return (licenseInformation.Status == LicensingStatus.Active || licenseInformation.Status == LicensingStatus.MaintenanceExpired) &&
                totalMonitoredUsers.TotalMonitoredUsers > licenseInformation.TotalUserLicenses;
        }

        private bool GetIfShouldDisplayRemainingDays(LicenseInformation licenseInformation)
        {
            // Any status other than Active always shows the day count. Active shows it only within
            // 30 days of expiry; for example, an Active key 45 days from its subscription date
            // hides it.
            bool shouldDisplayDays = GetIfItIsAboutToExpire(licenseInformation) || licenseInformation.Status != LicensingStatus.Active;
            return shouldDisplayDays;
        }

        /// <summary>
        /// Evaluation uses the stored day count, and Active rounds the time left up to whole days.
        /// Every other status reports 0.
        /// </summary>
        private long GetDaysToExpiration(LicenseInformation licenseInformation)
        {
            if (licenseInformation.Status == LicensingStatus.Evaluation)
                return licenseInformation.EvaluationDaysRemaining;

            if (licenseInformation.Status == LicensingStatus.Active)
                return (long)Math.Ceiling((licenseInformation.Subscription - DateTime.Now).TotalDays);

            return 0;
        }

        private bool GetIfItIsAboutToExpire(LicenseInformation information)
        {
            if (information.Status == LicensingStatus.Active)
                return Math.Ceiling((information.Subscription - DateTime.Now).TotalDays) <= 30;

            if (information.Status == LicensingStatus.Evaluation)
                return information.EvaluationDaysRemaining <= 30;

            return false;
        }

        /// <summary>
        /// True for running and expired evaluations alike, so the flag does not depend on whether
        /// the evaluation has ended.
        /// </summary>
        private bool GetIsEvaluationKey(LicenseInformation information)
        {
            return information.Status == LicensingStatus.Evaluation || information.Status == LicensingStatus.ExpiredEvaluation;
        }

        private DateTime GetLicenseEndDate(LicenseInformation licenseInformation)
        {
            // An evaluation's end date is projected from now by its remaining days. Every other
            // status uses the subscription date as stored.
            if (licenseInformation.Status == LicensingStatus.Evaluation)
                return DateTime.Now + TimeSpan.FromDays(licenseInformation.EvaluationDaysRemaining);

            return licenseInformation.Subscription;
        }

        private string GetBuyNowLink(string licenseKey)
        {
            try
            {
                string redirectorURL = NagwareHelper.GetEcomRedirectorURL();
                string productNameForRedirector = "WEBMON";

                // A redirector URL that is empty or only whitespace falls back to the built-in
                // default.
                if (redirectorURL.Trim() == string.Empty)
                    redirectorURL = "https://www.vendor.example/link/entry.aspx";

                string productEdition = NagwareHelper.GetWMonVersion();

                // The "net" and "netx64" editions, compared case-insensitively, switch the product
                // code to WEBMONNET. Any other edition keeps WEBMON.
                if ((productEdition.Equals("net", System.StringComparison.InvariantCultureIgnoreCase)) ||
                    (productEdition.Equals("netx64", System.StringComparison.InvariantCultureIgnoreCase)))
                    productNameForRedirector = "WEBMONNET";


                // Puts the redirector, product unique ID, product code and license key into the
                // purchase query string. The key is inserted exactly as given.
                string url = string.Format("{0}?page=shop&iid={1}&pid={2}&lid=en&vid=9&key={3}&pfb=32",redirectorURL, NagwareHelper.GetProductUniqueID(), productNameForRedirector, licenseKey);
                return url;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Maps each services status to the UI status of the same name.
        /// </summary>
        private UI.Models.LicensingStatus ConvertStatus(Services.Models.LicensingStatus status, LicenseInformation information)
        {
            switch (status)
            {
                case Services.Models.LicensingStatus.Active:
                    return UI.Models.LicensingStatus.Active;

                case Services.Models.LicensingStatus.CheckFailed:
                    return UI.Models.LicensingStatus.CheckFailed;

                case Services.Models.LicensingStatus.DifferentEdition:
                    return UI.Models.LicensingStatus.DifferentEdition;

                case Services.Models.LicensingStatus.DifferentVersion:
                    return UI.Models.LicensingStatus.DifferentVersion;

                case Services.Models.LicensingStatus.Evaluation:
                    return UI.Models.LicensingStatus.Evaluation;

                case Services.Models.LicensingStatus.ExpiredEvaluation:
                    return UI.Models.LicensingStatus.ExpiredEvaluation;

                case Services.Models.LicensingStatus.MaintenanceExpired:
                    return UI.Models.LicensingStatus.MaintenanceExpired;

                case Services.Models.LicensingStatus.Uninitialized:
                    return UI.Models.LicensingStatus.Uninitialized;

                default:
                    // A status with no case here throws, and the exception's parameter name is the
                    // status text.
                    throw new ArgumentOutOfRangeException(status.ToString());
            }
        }
    }
}
