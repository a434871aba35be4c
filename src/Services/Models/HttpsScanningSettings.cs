/*
 * Carries the HTTPS scanning options: whether scanning is on, the warning and
 * certificate-validation choices, and the certificate to create or import with its name, expiry
 * and password.
 */
using System;

namespace LANDETRO.WebMonitor.UI.Services.Models
{
    /// <summary>
    /// Service-side counterpart of Areas.Settings.Models.HTTPSScanning, mapped by AutoMapper (see MvcApplication.InitMapper).
    /// </summary>
    public class HttpsScanningSettings
    {
        public bool Enabled { get; set; }
        public bool DisplayWarning { get; set; }
        public bool BlockNonValidated { get; set; }
        public bool BlockExpiredCertificates { get; set; }
        public int AcceptExpired { get; set; }
        public bool RevocationCheck { get; set; }
        public int CreateImportCertificate { get; set; }
        public string CertificateName { get; set; }
        /// <summary>
        /// The expiry is kept both as text and as a DateTime, and the two properties are set
        /// independently.
        /// </summary>
        public string ExpirationDateStr { get; set; }
        public string NewCertificateName { get; set; }
        public DateTime ExpirationDate { get; set; }
        public string CertificatePassword { get; set; }
    }
}
