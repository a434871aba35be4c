/*
 * Carries a total block count plus per-policy statistics; each PolicyOverview gives a policy's
 * name, start date, block count and enabled state.
 */
using System;
using System.Collections.Generic;

namespace LANDETRO.WebMonitor.UI.Areas.Home.Models
{
    public class PoliciesOverview : Overview
    {
        public long TotalBlocked { get; set; }

        public IEnumerable<PolicyOverview> PoliciesStatistics { get; set; }
    }

    public class PolicyOverview
    {
        public string Name { get; set; }

        public DateTime ActiveSince { get; set; }

        public long Blocks { get; set; }

        public bool IsEnabled { get; set; }
    }
}
