using System;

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
        /// Date and time formats of the dates the console shows and reads (invariant culture).
        /// </summary>
        public const string DateFormat = "MM/dd/yyyy";
        public const string TimeFormat = "HH:mm";

        /// <summary>
        /// The start of JavaScript's time (1 January 1970); chart points are milliseconds since it.
        /// </summary>
        public static readonly DateTime JsMinDate = new DateTime(1970, 1, 1);

        /// <summary>
        /// The OLE Automation zero date (30 December 1899), which stands for "no date".
        /// </summary>
        public static readonly DateTime COleMinDateTime = new DateTime(1899, 12, 30);
    }
}
