/*
 * Holds the logging choices passed between the web layer and the service: what is left out of the
 * log, what is logged with its full address, how long entries are kept and the overall status.
 */
using System;
using System.Collections.Generic;

namespace LANDETRO.WebMonitor.UI.Services.Models
{
    /// <summary>
    /// Service-side counterpart of Areas.Settings.Models.LoggingOptions, mapped by AutoMapper (see MvcApplication.InitMapper).
    /// </summary>
    public class LoggingOptions
    {
        public IEnumerable<string> ExcludedEntities { get; set; }
        public IEnumerable<string> ExcludedCategories { get; set; }
        public IEnumerable<string> ExcludedDomains { get; set; }
        public IEnumerable<string> FullUrlEntities { get; set; }
        public IEnumerable<string> FullUrlCategories { get; set; }
        public IEnumerable<string> FullUrlDomains { get; set; }
        /// <summary>
        /// Both retention values start at 1 rather than 0, so an object built without them still
        /// asks to keep logs for one period.
        /// </summary>
        public int RetentionDays { get; set; } = 1;
        public int DetailedRetentionDays { get; set; } = 1;
        public LoggingStatus Status { get; set; }
    }
}
