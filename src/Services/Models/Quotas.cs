using System.Collections.Generic;

namespace LANDETRO.WebMonitor.UI.Services.Models
{
    /// <summary>
    /// A user's use of one quota of a policy: the limit and what is used of it (minutes or
    /// megabytes), with the policy's details for the tooltip.
    /// </summary>
    public class QuotaItem
    {
        public string User { get; set; }
        public string PolicyId { get; set; }
        public string PolicyName { get; set; }
        public ThresholdType ThresholdType { get; set; }
        public double Threshold { get; set; }
        public double CurrentThreshold { get; set; }
        public QuotaStatiscticsMessage QuotaStatisticsTip { get; set; }
    }

    /// <summary>
    /// The quota policy behind a quota: the period the limit is counted over, the categories it
    /// limits, the sites it leaves out, whether it is on and its place in the order.
    /// </summary>
    public class QuotaStatiscticsMessage
    {
        public TimeIntervalType LimitPer { get; set; }
        public IEnumerable<string> LimitedCategories { get; set; }
        public IEnumerable<string> ExcludedWebsites { get; set; }
        public bool isActive { get; set; }
        public int Order { get; set; }
    }

    /// <summary>
    /// The quota policies of one threshold type (Name): how many limit time, how many bandwidth.
    /// </summary>
    public class QuotaFilterItem
    {
        public string Name { get; set; }
        public int Time { get; set; }
        public int Bandwidth { get; set; }
    }
}
