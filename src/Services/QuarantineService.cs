namespace LANDETRO.WebMonitor.UI.Services
{
    /// <summary>
    /// Downloads held back by the gateway's scanners.
    /// </summary>
    public class QuarantineService
    {
    }
}
