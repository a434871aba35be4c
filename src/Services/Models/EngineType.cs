namespace LANDETRO.WebMonitor.UI.Services.Models
{
    /// <summary>
    /// The engines of the gateway that are updated on their own.
    /// </summary>
    public enum EngineType
    {
        BitDefender,
        Vipre,
        Kaspersky,
        WebGrade,
        AntiPhishing,
        ThreatTrack,
        IMBlocking,
        StreamingBlocking
    }
}
