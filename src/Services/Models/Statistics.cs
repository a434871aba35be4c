using System;

namespace LANDETRO.WebMonitor.UI.Services.Models
{
    /// <summary>
    /// One point of a chart over time: the start of its period and the value.
    /// </summary>
    public class ChartData
    {
        public DateTime Key { get; set; }
        public long Value { get; set; }
    }

    /// <summary>
    /// An entity (category, user, site, reputation band) with its number of requests.
    /// </summary>
    public class EntityStatistic
    {
        public string Name { get; set; }
        public long RequestCount { get; set; }
    }
}
