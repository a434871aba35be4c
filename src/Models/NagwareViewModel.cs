/*
 * Carries the text, links and switches for a license reminder view. The constructor sets only the
 * display texts, links and the three flags, each defaulting to null or false; IsNfrKey,
 * IsGracePeriod, Status and EndDate keep their type defaults until set afterwards.
 */
using System;

namespace LANDETRO.WebMonitor.UI.Models
{
    public class NagwareViewModel
    {
        public bool IsNfrKey { get; set; }
        public bool IsGracePeriod { get; set; }
        public LicensingStatus Status { get; set; }
        public DateTime EndDate { get; set; }

        public string LicenseStatusText { get; set; }
        public string FirstParagraphText { get; set; }
        public string SecondParagraphText { get; set; }
        public string ThirdParagraphText { get; set; }
        public string ExtendEvaluationLink { get; set; }
        public string BuyNowLink { get; set; }

        public bool ShowBuyNowButton { get; set; }
        public bool ShowLicenseKeyLink { get; set; }
        public bool IsInvalidKey { get; set; }

        /// <summary>
        /// Every parameter is optional, so new NagwareViewModel() is valid and yields null texts
        /// and false flags; named arguments let a caller fill only the fields it needs.
        /// </summary>
        public NagwareViewModel(string licenseStatusText = null, string firstParagraphText = null, string secondParagraphText = null,
            string thirdParagraphText = null, string extendEvaluationLink = null, string buyNowLink = null, bool showBuyNowButton = false,
            bool showLicenseKeyLink = false, bool isInvalidKey = false)
        {
            LicenseStatusText = licenseStatusText;
            FirstParagraphText = firstParagraphText;
            SecondParagraphText = secondParagraphText;
            ThirdParagraphText = thirdParagraphText;
            ExtendEvaluationLink = extendEvaluationLink;
            BuyNowLink = buyNowLink;
            ShowBuyNowButton = showBuyNowButton;
            ShowLicenseKeyLink = showLicenseKeyLink;
            IsInvalidKey = isInvalidKey;
        }
    }
}
