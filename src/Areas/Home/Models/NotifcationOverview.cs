/*
 * Carries a notification total and message texts for a home-page overview.
 */
using System.Collections.Generic;

namespace LANDETRO.WebMonitor.UI.Areas.Home.Models
{
    public class NotifcationOverview : Overview
    {
        public long TotalNotifications { get; set; }

        public IEnumerable<string> Messages { get; set; }
    }
}
