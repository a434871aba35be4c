/*
 * Serves the notification email settings page: the GET action loads the stored settings, and the
 * POST action checks the sender and administrative addresses, then saves through
 * GeneralSettingsService. When authentication is off, username and password errors are ignored.
 * VerifyMailSettings is an AJAX endpoint that sends a test message using the posted settings and
 * returns the result as JSON.
 */
namespace LANDETRO.WebMonitor.UI.Areas.Settings.Controllers
{
    using System;
    using System.Web.Mvc;
    using AutoMapper;
    using Common.Extensions;
    using Resources;
    using Services.Models;
    using UI.Infrastructure;
    using UI.Helpers;
    using Models;

    [ViewSettingsAuthorize]
    public class NotificationsController : Infrastructure.ControllerBase
    {
        [HttpGet]
        public ActionResult Index()
        {           
            var notificationsSettings = this.GeneralSettingsService.GetNotificationsSettings();
            var modelNotificationsSettings = Mapper.Map<Models.NotificationsSettings>(notificationsSettings);
            return this.View(modelNotificationsSettings);
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult Index(Models.NotificationsSettings notificationsSettings)
        {
            // The sender address is always checked, and the error message includes the value that
            // was rejected.
            if (!EmailHelper.ValidateEmail(notificationsSettings.FromEmailAddress))
            {
                ModelState.AddModelError("FromEmailAddress", string.Format(Resources.ValidationEmailAddressInvalid, notificationsSettings.FromEmailAddress));
            }

            // Each administrative address is checked on its own, so two bad addresses add two
            // errors under the same key.
            if (!notificationsSettings.AdministrativeEmails.IsNullOrEmpty())
            {
                foreach (string email in notificationsSettings.AdministrativeEmails)
                {
                    if (!EmailHelper.ValidateEmail(email))
                    {
                        ModelState.AddModelError("AdministrativeEmails", string.Format(Resources.ValidationEmailAddressInvalid, email));
                    }
                }
            }

            if (!notificationsSettings.RequiresAuthentication)
            {
                // Removing these entries drops any binding or required-field errors on the
                // credentials, so a server without authentication can still pass validation.
                this.ModelState.Remove("Username");
                this.ModelState.Remove("Password");
            }

            if (ModelState.IsValid)
            {
                // The form model is mapped only after it is valid; if the update throws,
                // HandleSettingsException runs and the form is shown again.
                var mapped = Mapper.Map<Services.Models.NotificationsSettings>(notificationsSettings);

                try
                {
                    this.GeneralSettingsService.UpdateNotificationsSettings(mapped);
                }
                catch (System.Exception e)
                {
                    HandleSettingsException(e);

                    return View(notificationsSettings);
                }

                return RedirectToAction("Index");
            }

            return View(notificationsSettings);
        }

        [AjaxOnly]
        [HttpPost, ValidateAntiForgeryToken]
        public ActionResult VerifyMailSettings(Models.NotificationsSettings notificationsSettings)
        {
            // The stored password is fetched up front, because the form may post no password.
            var storedPass = this.GeneralSettingsService.GetNotificationsServerPassword();

            // The stored password is given only to the stored server, whose password it is.
            bool storedServer = string.Equals(notificationsSettings.SMTPServer, this.GeneralSettingsService.GetNotificationsSettings().SMTPServer, StringComparison.OrdinalIgnoreCase);
            // A posted password always wins; if none is posted, the stored one is used only when
            // the posted server name matches the stored one, ignoring letter case, and otherwise
            // the password stays null.
            notificationsSettings.Password = notificationsSettings.Password ?? (storedServer ? storedPass : null);

            string subject = Resources.NotificationsVerifyMailSettingsMailSubject;
            string body = Resources.NotificationsVerifyMailSettingsMailBody;

            // SendMail's true or false result becomes the Success flag and picks which message
            // text the client shows.
            if (VerifySmtpSettingHelper.SendMail(notificationsSettings, subject, body))
            {
                return Json(new { Success = true, Message = Resources.NotificationsVerifyMailSettingsSuccess });
            }
            else
            {
                return Json(new { Success = false, Message = Resources.NotificationsVerifyMailSettingsFailure });
            }
        }
    }
}
