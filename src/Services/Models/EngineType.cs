namespace LANDETRO.WebMonitor.UI.Services.Models
{
    /// <summary>
    /// The engines of the gateway that are updated on their own, and the product's updates.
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
        StreamingBlocking,
        ProductUpdates,
        ScriptDefenses,
        // Names other versions of the update pages use for the same engines.
        VirusScannerOne = BitDefender,
        VirusScannerTwo = Vipre,
        VirusScannerThree = Kaspersky,
        ThreatTrackEngine = ThreatTrack,
        ThreatTrackDatabase = ThreatTrack,
        ProductUpdate = ProductUpdates
    }
}
