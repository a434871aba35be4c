namespace LANDETRO.WebMonitor.UI.Helpers
{
    using LANDETRO.WebMonitor.UI.Services.Models;

    /// <summary>
    /// Contract that builds a nagware message from license information.
    /// </summary>
    internal interface NagwareMessageComposer
    {
        NagwareMessage GetMessage(LicenseInformation information);
    }
}
