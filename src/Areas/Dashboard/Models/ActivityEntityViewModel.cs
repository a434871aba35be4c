/*
 * One row of activity counts for a named entity, split by action taken and by kind, with an
 * IsApplication flag and the breach percentage held as text.
 */
using LANDETRO.WebMonitor.UI.Models;
using System;

namespace LANDETRO.WebMonitor.UI.Areas.Dashboard.Models
{
    public class ActivityEntityViewModel
    {
        public Int64 ID { get; set; }

        public Int64 Index { get; set; }

        public string Name { get; set; }

        public int Breached { get; set; }

        /// <summary>
        /// The percentage is stored as a string, so it is formatted before it reaches this model
        /// and cannot be summed or compared numerically here.
        /// </summary>
        public string BreachedPercentage { get; set; }

        public int Blocked { get; set; }

        public int Limited { get; set; }

        public int Warned { get; set; }

        public int WarnedAndContinued { get; set; }

        public int Security { get; set; }

        public int Filter { get; set; }

        public int Download { get; set; }

        public bool IsApplication { get; set; }

        public int Malicious { get; set; }

        public int Infected { get; set; }
    }
}
