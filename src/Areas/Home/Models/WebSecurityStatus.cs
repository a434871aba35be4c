/*
 * Widget counts: malicious attempts (threat plus phishing) and infection attempts.
 */
namespace LANDETRO.WebMonitor.UI.Areas.Home.Models
{
    public class WebSecurityStatus
    {
        public long TotalMaliciousAttempts { get; set; }
        public long TotalInfectionAttempts { get; set; }
    }
}
