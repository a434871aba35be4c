namespace LANDETRO.WebMonitor.UI.Models
{
    /// <summary>
    /// Units for surf time: minutes or hours.
    /// </summary>
    public enum SurfTimeUnits
    {
        Minutes,
        Hours
    }
}
