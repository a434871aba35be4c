/*
 * Event log filter for all entries, for websites only or for applications only.
 */
namespace LANDETRO.WebMonitor.UI.Models
{
    public enum EvtLogType
    {
        All,
        Websites,
        Applications,
    }
}
