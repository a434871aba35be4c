/*
 * Table panel data. Each line holds an entity's ID, name, surf time, hits, numeric percentage and
 * bandwidth. The panel groups these lines with a filter, a type and label-value chart pairs.
 */
using System;
using System.Collections.Generic;

namespace LANDETRO.WebMonitor.UI.Areas.Dashboard.Models
{
    public class OverviewTableLine
    {
        public Int64 ID { get; set; }

        public string Name { get; set; }

        public Int32 SurfTime { get; set; }

        public Int64 Hits { get; set; }

        /// <summary>
        /// This is a number, unlike the text percentages held by the grid row models.
        /// </summary>
        public double Percentage { get; set; }

        public Int64 Bandwidth { get; set; }
    }

    public class OverviewTablePanelViewModel
    {
        public OverviewFilter Filter { get; set; }

        public OverviewType Type { get; set; }

        public IEnumerable<OverviewTableLine> Lines { get; set; }

        /// <summary>
        /// Label and float value pairs; a sequence of KeyValuePair allows duplicate labels.
        /// </summary>
        public IEnumerable<KeyValuePair<string, float>> ChartData { get; set; }
    }
}
