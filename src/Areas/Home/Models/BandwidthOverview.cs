/*
 * Carries home-page bandwidth figures: today's total, an average, and a numeric difference paired
 * with text.
 */
using System;

namespace LANDETRO.WebMonitor.UI.Areas.Home.Models
{
    public class BandwidthOverview : Overview
    {
        public long TodayBandwidth { get; set; }

        public long AverageBandwidth { get; set; }

        public Tuple<double, string> Difference { get; set; }
    }
}
