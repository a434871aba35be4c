namespace LANDETRO.WebMonitor.UI.Services.Models
{
    /// <summary>
    /// The scanning and filtering engines of the gateway.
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
