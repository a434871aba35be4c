/*
 * Categories of insight: bandwidth, security, productivity and threat exposure.
 */
namespace LANDETRO.WebMonitor.UI.Models
{
    public enum InsightType
    {
        Bandwidth,
        Security,
        Productivity,
        ThreatExposure
    }
}
