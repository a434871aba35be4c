/*
 * Carries license seat counts, an evaluation flag, and licensed users each paired with a date, for
 * the home page.
 */
using System;
using System.Collections.Generic;

namespace LANDETRO.WebMonitor.UI.Areas.Home.Models
{
    public class LicenseOverview : Overview
    {
        public long ActiveSeats { get; set; }

        public long AvailableSeats { get; set; }

        public IEnumerable<Tuple<string, DateTime>> LicensedUsers { get; set; }

        public bool IsEvaluation { get; set; }
    }
}
