/*
 * Holds one entity's name and percentage, plus two separate sequences: one of sub-entity names and
 * one of sub-entity percentages.
 */
namespace LANDETRO.WebMonitor.UI.Areas.Dashboard.Models
{
    using System.Collections.Generic;

    public class DonutsChartModel
    {
        public string EntityName { get; set; }
        public float Percent { get; set; }
        public IEnumerable<string> SubEntitiesName { get; set; }
        public IEnumerable<float> SubEntitiesPercent { get; set; }

        public DonutsChartModel()
        { }
    }
}
