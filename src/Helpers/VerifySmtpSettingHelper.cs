/*
 * Tests notification settings in two ways: one method probes whether an SMTP host accepts TCP
 * connections, and the other sends a real message through the configured server. Both report the
 * outcome as a bool and swallow every exception.
 */
using System;
using System.Diagnostics;
using System.Net.Mail;
using System.Net.Sockets;
using System.Net;
using LANDETRO.WebMonitor.UI.Areas.Settings.Models;

namespace LANDETRO.WebMonitor.UI.Helpers
{
    /// <summary>
    /// Verify SMTP Settings Helper
    /// </summary>
    public static class VerifySmtpSettingHelper
    {
        #region Methods / Functions / Routines

        /// <summary>
        /// Check if Server Port is active
        /// </summary>
        /// <param name="server"></param>
        /// <param name="port"></param>
        /// <param name="timeout"></param>
        /// <returns></returns>
        public static bool ServerListening(string server, int port, TimeSpan timeout)
        {
            // The stopwatch covers the whole loop, but it is only checked between addresses, and
            // each connect may wait the full timeout. With a 5-second timeout and two addresses,
            // the first wait can use up all 5 seconds, and the check then returns false before the
            // second address is tried.
            var sw = new Stopwatch();
            sw.Start();
            try
            {
                var entry = new IPHostEntry();
                // A host name that does not resolve throws here and ends in the catch, which
                // returns false.
                entry = Dns.GetHostEntry(server);
                foreach (IPAddress ip in entry.AddressList)
                {
                    if (sw.Elapsed >= timeout)
                        return false;

                    var target = new IPEndPoint(ip, port);
                    using (var tcpSocket = new Socket(target.AddressFamily, SocketType.Stream, ProtocolType.Tcp))
                    {
                        IAsyncResult result = tcpSocket.BeginConnect(target, null, null);
                        // WaitOne returning true only means the attempt finished. A refused
                        // connection throws from EndConnect and ends the whole check with false,
                        // without trying the remaining addresses.
                        bool success = result.AsyncWaitHandle.WaitOne(timeout);
                        if (success)
                        {
                            tcpSocket.EndConnect(result);
                            return true;
                        }
                    }
                }
            }
            catch
            {
            }
            // This line is reached when no address connected within its wait, when the address
            // list is empty, or after any exception.
            return false;
        }

        /// <summary>
        /// Send Mail
        /// </summary>
        /// <param name="notificationsSettings"></param>
        /// <param name="subject"></param>
        /// <param name="body"></param>
        /// <returns></returns>
        public static bool SendMail(NotificationsSettings notificationsSettings, string subject, string body)
        {
            // Any exception, such as a malformed address or a server error, is reported as false
            // rather than raised.
            try
            {
                // Create Mail
                var mail = new MailMessage()
                {
                    From = new MailAddress(notificationsSettings.FromEmailAddress),
                    Subject = subject,
                    Body = body
                };

                // Add Email Recepient (Administrative Emails)
                if (notificationsSettings.AdministrativeEmails != null)
                {
                    foreach (var email in notificationsSettings.AdministrativeEmails)
                    {
                        // When AdministrativeEmails is null the message has no recipients, so the
                        // send throws and the method returns false.
                        mail.To.Add(email);
                    }
                }

                // Create SMTP Client
                var client = new SmtpClient()
                {
                    Host = notificationsSettings.SMTPServer,
                    Port = notificationsSettings.SMTPPort,
                    EnableSsl = notificationsSettings.EnableSSL
                };

                // Only put the credentials when Authentication is needed
                if (notificationsSettings.RequiresAuthentication)
                {
                    // Without authentication the client keeps its default credentials.
                    client.Credentials = new System.Net.NetworkCredential(notificationsSettings.Username, notificationsSettings.Password);
                }

                // Send blocks until the server takes the message, so true means the delivery was
                // accepted.
                client.Send(mail);
            }
            catch
            {
                return false;
            }
            return true;
        }

        #endregion
    }
}
