/*
 * Mail services for SMTP settings, with explicit values from GoogleMail at 0 to CustomMail at 3.
 */
namespace LANDETRO.WebMonitor.UI.Areas.Settings.Models
{
    public enum SmtpServiceName
    {
        GoogleMail = 0,
        YahooMail = 1,
        Outlook = 2,
        CustomMail = 3,
    }
}
