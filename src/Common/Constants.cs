namespace LANDETRO.WebMonitor.UI.Common
{
    /// <summary>
    /// Values shared by the console's parts.
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// One whole IPv4 address, each part 0-255.
        /// </summary>
        public const string IpExactRegex = @"^((25[0-5]|2[0-4][0-9]|1[0-9][0-9]|[1-9]?[0-9])\.){3}(25[0-5]|2[0-4][0-9]|1[0-9][0-9]|[1-9]?[0-9])$";

        /// <summary>
        /// The console's date and time formats (as DateTime.ToString takes them).
        /// </summary>
        public const string DateFormat = "MM/dd/yyyy";
        public const string TimeFormat = "HH:mm";
    }
}
