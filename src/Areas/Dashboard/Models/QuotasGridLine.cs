/*
 * One quota row for a user and policy, with the threshold and its current value stored as doubles
 * beside time and bandwidth counts and a ready-made message.
 */
namespace LANDETRO.WebMonitor.UI.Areas.Dashboard.Models
{
    using System;

    public class QuotasGridLine
    {
        public Int32 Id { get; set; }

        public String User { get; set; }

        public String Name { get; set; }

        public String ThresholdType { get; set; }

        public Int32 Policies { get; set; }

        public String PolicyId { get; set; }

        public Int32 Time { get; set; }

        public Int32 Bandwidth { get; set; }

        public Double Threshold { get; set; }

        public Double CurrentThreshold { get; set; }

        public string PolicyName { get; set; }

        /// <summary>
        /// This is a stored value and is not computed here from Threshold and CurrentThreshold.
        /// </summary>
        public double QuotaProgressStatus { get; set; }

        public string QuotaStatisticsMessage { get; set; }
    }
}
