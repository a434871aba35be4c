/*
 * Form model for HTTPS scanning. It holds switches for warnings, blocking and revocation checks,
 * and the current certificate's name and expiry as text. Fields for creating or importing a new
 * certificate include an uploaded file and its password.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Web;
using LANDETRO.WebMonitor.UI.Infrastructure;

namespace LANDETRO.WebMonitor.UI.Areas.Settings.Models
{
    public class HTTPSScanning
    {

        public bool Enabled { get; set; }
        public bool DisplayWarning { get; set; }
        public bool BlockNonValidated { get; set; }
        public bool BlockExpiredCertificates { get; set; }

        /// <summary>
        /// Day count limited to 0 through 365 inclusive, so zero passes validation.
        /// </summary>
        [Display(Name = "Days")]
        [WebMonitorRequired]
        [WebMonitorRange(0, 365)]    
        public int AcceptExpired { get; set; }
        
        public bool RevocationCheck { get; set; }
        public int CreateImportCertificate { get; set; }
        public string CertificateName { get; set; }
        public string ExpirationDateStr { get; set; }

        [WebMonitorRequired]
        [WebMonitorStringLength(30)]
        [Display(Name = "Certificate Name")]
        public string NewCertificateName { get; set; }

        [WebMonitorRequired]
        public DateTime ExpirationDate { get; set; }
        public HttpPostedFileBase Certificate { get; set; }
        public string CertificatePassword { get; set; }
    }
}
