/*
 * Manages HTTPS scanning settings and the CA certificate they depend on. Certificate work is
 * spread over several AJAX calls that share session state. SaveCertificate stores an uploaded file
 * and records its path under CertificatePath, which ImportCertificate reads. ImportCertificate or
 * CreateCertificate then puts the raw certificate bytes and a name into RawCertificate and
 * RawCertificateName. The Index and Wizard POSTs pass those bytes to the service together with the
 * AutoMapper-mapped settings, then clear them. The export actions stream either the stored
 * certificate or the pending session one as a .cer or .pfx download.
 */
using System;
using System.IO;
using System.Web;
using System.Web.Mvc;
using LANDETRO.WebMonitor.UI.Areas.Settings.Models;
using LANDETRO.WebMonitor.UI.Infrastructure;
using ControllerBase = LANDETRO.WebMonitor.UI.Infrastructure.ControllerBase;
using LANDETRO.WebMonitor.UI.Models;
using LANDETRO.WebMonitor.UI.Services.Models;

namespace LANDETRO.WebMonitor.UI.Areas.Settings.Controllers
{
    [ViewSettingsAuthorize]
    public class HttpsController : Infrastructure.ControllerBase
    {
        //
        // GET: /Https/
        [HttpGet]
        public ActionResult Index()
        {
            var settings = ProxySettingsService.GetHttpsScanningSettings();

            // AutoMapper turns the service settings into the page's view model, and the POST maps
            // the other way.
            var model = AutoMapper.Mapper.Map<HTTPSScanning>(settings);

            return View(model);
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult Index(HTTPSScanning httpsScanning)
        {
            // NewCertificateName belongs to the wizard's certificate step, so it never blocks
            // saving here.
            ModelState.Remove("NewCertificateName");

            // The accepted-expiry value only matters when expired certificates are blocked.
            if (!httpsScanning.BlockExpiredCertificates)
            {
                ModelState.Remove("AcceptExpired");
            }

            // The as cast yields null both when nothing is stored and when the stored value is not
            // a byte array.
            var rawCertificate = this.Session["RawCertificate"] as byte[];
            // Enabling scanning needs a certificate: either one pending in the session or one
            // already named in the settings.
            if (rawCertificate == null && httpsScanning.Enabled && string.IsNullOrEmpty(httpsScanning.CertificateName))
            {
                this.ModelState.AddModelError("CreateImportCertificate", Resources.Resources.HTTPSScaningNeedsCertificate);
            }

            // With scanning off, any entry under CreateImportCertificate is removed so it cannot
            // block the save.
            if (!httpsScanning.Enabled)
            {
                this.ModelState.Remove("CreateImportCertificate");
            }

            if (this.ModelState.IsValid)
            {
                try
                {
                    var data = AutoMapper.Mapper.Map<HttpsScanningSettings>(httpsScanning);
                    ProxySettingsService.SetHttpsScanningSettings(data, new CACertificateInformation { RawCACertificate = rawCertificate });
                    // The pending certificate is cleared only after the service call succeeds, so
                    // a failed save keeps it for another try.
                    this.Session["RawCertificate"] = null;
                }
                catch (Exception e)
                {
                    this.HandleSettingsException(e);
                    return View(httpsScanning);
                }
                // A successful save redirects, so reloading the page does not post the form again.
                return RedirectToAction("Index");
            }

            return View(httpsScanning);
        }

        [HttpGet]
        public ActionResult Wizard()
        {
            // These defaults are what the wizard shows before the user changes anything.
            var model = new HTTPSScanning { AcceptExpired = 15, BlockExpiredCertificates = true, BlockNonValidated = true, DisplayWarning = true, RevocationCheck = true };
            model.NewCertificateName = "LANDETRO_WebMon_Cert";

            // The suggested expiry is two years from the server's local time.
            model.ExpirationDate = DateTime.Now.AddYears(2);

            return WizardView(model);
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult Wizard(HTTPSScanning httpsScanning)
        {
            // Finishing the wizard always turns scanning on, whatever was posted.
            httpsScanning.Enabled = true;

            var data = AutoMapper.Mapper.Map<HttpsScanningSettings>(httpsScanning);
            // Both the null check and the as cast give null when no certificate was created or
            // imported.
            var rawCertificate = (this.Session["RawCertificate"] == null) ? null : this.Session["RawCertificate"] as byte[];

            if (this.ModelState.IsValid)
            {
                this.Session["RawCertificate"] = null;
                ProxySettingsService.SetHttpsScanningSettings(data, new CACertificateInformation { RawCACertificate = rawCertificate });
                return RedirectToAction("Index");
            }

            // If the posted wizard is invalid, it is shown again over the values the user entered.
            return WizardView(httpsScanning);
        }

        /// <summary>
        /// The wizard's pages over the given settings: the defaults, or the posted ones again.
        /// </summary>
        private PartialViewResult WizardView(HTTPSScanning model)
        {
            // The wizard pages are shown in this array's order.
            var wizardData = new WizardData
            {
                Title = Resources.Resources.HttpsWizardPageTitle,
                Pages = new[]
                        {
                            "WizardWelcome", 
                            "WizardWarning",
                            "WizardCreateCertificate", 
                            "WizardCertificateChecks",
                            "WizardExportCertificate"
                        },
                WizardModel = model
            };

            // A partial view is returned, so the wizard is rendered into the page that requested
            // it.
            return PartialView("Wizard", wizardData);
        }

        public ActionResult SaveCertificate(HttpPostedFileBase certificate)
        {
            // Only the file-name part of the client's name is kept, so the file lands directly in
            // App_Data.
            string filePath = Path.Combine(this.Server.MapPath("~/App_Data"), Path.GetFileName(certificate.FileName));
            // ImportCertificate later reads the certificate from this path.
            this.Session["CertificatePath"] = filePath;
            certificate.SaveAs(filePath);
            return this.Content(string.Empty);
        }

        [AjaxOnly]
        public ActionResult RemoveCertificate(string[] fileNames)
        {
            // Only the first name in the array is used. The session path is cleared even if no
            // file is found.
            var fileName = Path.GetFileName(fileNames[0]);
            var filePath = Path.Combine(this.Server.MapPath("~/App_Data"), fileName);
            this.Session["CertificatePath"] = null;
            if (System.IO.File.Exists(filePath))
            {
                System.IO.File.Delete(filePath);
            }
            return this.Content(string.Empty);
        }

        [AjaxOnly]
        public ActionResult CreateCertificate(string name, DateTime expirationDate)
        {
            // The certificate is valid from the current UTC time until the expiration date the
            // client sent.
            var certificate = ProxySettingsService.CreateCACertificate(name, DateTime.UtcNow, expirationDate);

            // The bytes and the requested name wait in the session until a settings POST saves
            // them or an export reads them.
            this.Session["RawCertificate"] = certificate.RawCACertificate;
            this.Session["RawCertificateName"] = name;

            // The reply is plain text in the form "issuer (expiry)" for the page to display.
            return this.Content(string.Format("{0} ({1})", certificate.IssuerName, certificate.ExpirationDateString));
        }

        [AjaxOnly]
        public ActionResult ImportCertificate(string password)
        {
            // If nothing was uploaded, filePath is null and is passed on as is.
            var filePath = this.Session["CertificatePath"] == null ? null : this.Session["CertificatePath"] as string;
            CACertificateInformation certificate = null;

            // An empty or missing password selects the unprotected import, and any other value
            // selects the password-protected import.
            if (string.IsNullOrEmpty(password))
            {
                certificate = ProxySettingsService.ImportCACertificate(filePath);
            }
            else
            {
                certificate = ProxySettingsService.ImportProtectedCACertificate(filePath, password);
            }

            this.Session["RawCertificate"] = certificate.RawCACertificate;
            // The issuer name is stored here, whereas CreateCertificate stores the name the user
            // asked for.
            this.Session["RawCertificateName"] = certificate.IssuerName;

            return this.Content(string.Format("{0} ({1})", certificate.IssuerName, certificate.ExpirationDateString));
        }

        [HttpGet]
        public ActionResult ExportCertificate(int type, string certificateName)
        {
            // For example, type 1 with no name gives "WebMonitor.pfx" as application/x-pkcs12.
            // Type 0 alone gives .cer, and every other number gives .pfx.
            certificateName = string.IsNullOrEmpty(certificateName) ? "WebMonitor" : certificateName;
            return this.File(
                ProxySettingsService.ExportCACertificate((SslCertificateType)type),
                type == 0 ? "application/x-x509-ca-cert" : "application/x-pkcs12",
                type == 0 ? string.Format("{0}.cer", certificateName) : string.Format("{0}.pfx", certificateName));
        }

        [HttpGet]
        public ActionResult ExportCustomCertificate(SslCertificateType type)
        {
            var rawCertificate = Session["RawCertificate"];
            // This exports the pending certificate from the session, not the saved one.
            if (rawCertificate != null && rawCertificate is byte[])
            {
                var certificateName = Session["RawCertificateName"] == null ? "WebMonitor" : Session["RawCertificateName"] as string;

                return this.File(
                    ProxySettingsService.ExportCustomCACertificate(type, rawCertificate as byte[]),
                    type == SslCertificateType.Cer ? "application/x-x509-ca-cert" : "application/x-pkcs12",
                    type == SslCertificateType.Cer ? string.Format("{0}.cer", certificateName) : string.Format("{0}.pfx", certificateName));
            }
            // Without a pending certificate in the session, the request gets a 404.
            return this.HttpNotFound();
        }
    }
}
