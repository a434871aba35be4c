namespace LANDETRO.WebMonitor.UI.Services.PolicySettings
{
    /// <summary>
    /// What a gateway filter rule does with the connections it matches.
    /// </summary>
    public enum GatewayPolicyActionType
    {
        Allow,
        Block,
        Inspect
    }

    /// <summary>
    /// Protocols a gateway filter rule applies to.
    /// </summary>
    public enum GatewayPolicyProtocolType
    {
        All,
        Tcp,
        Udp,
        // The rule form's name for All: both protocols.
        TCPandUDP = All
    }
}
