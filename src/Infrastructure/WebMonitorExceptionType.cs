namespace LANDETRO.WebMonitor.UI.Infrastructure
{
    /// <summary>
    /// An enumeration containing the types of WebMonitorException
    /// </summary>
    public enum WebMonitorExceptionType
    {
        /// <summary>
        /// General is the zero value, so an unset exception type reads as General.
        /// </summary>
        General,
        Communication,
        Data,
        Settings,
        Filter,
        FilterRules,
        RemoteRules
    }
}
