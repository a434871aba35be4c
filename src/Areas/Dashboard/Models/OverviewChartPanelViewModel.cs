/*
 * Chart panel data: a title, a panel type, a chart-kind string, time points as doubles and two
 * Int64 series. Nothing here checks that the series and the time points have the same length.
 */
using System;
using System.Collections.Generic;

namespace LANDETRO.WebMonitor.UI.Areas.Dashboard.Models
{
    public class OverviewChartPanelViewModel
    {
        public string Title { get; set; }

        public OverviewType Type { get; set; }

        public IEnumerable<double> TimePoints { get; set; }

        public IEnumerable<Int64> Series1 { get; set; }

        public IEnumerable<Int64> Series2 { get; set; }

        public string ChartType { get; set; }
    }
}
