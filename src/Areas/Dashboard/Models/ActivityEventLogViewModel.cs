/*
 * One line of an activity event log, with the time held as preformatted text and the request kept
 * both in full and without its query string.
 */
using System;

namespace LANDETRO.WebMonitor.UI.Areas.Dashboard.Models
{
    public class ActivityEventLogViewModel 
    {
        public Int32 Index { get; set; }

        public string PolicyActionNameType { get; set; }

        public string WebRequest { get; set; }

        /// <summary>
        /// This is set separately from WebRequest, and nothing here derives one from the other.
        /// </summary>
        public string WebRequestWithoutQueryString { get; set; }

        public string Time { get; set; }

        public string User { get; set; }

        public string IP { get; set; }

        public int ReputationIndex { get; set; }

        /// <summary>
        /// This is the typed counterpart of the string PolicyActionNameType, and nothing here keeps
        /// the two in step.
        /// </summary>
        public LANDETRO.WebMonitor.UI.Services.Models.RequestAction PolicyActionType { get; set; }

        public string ApplicationName { get; set; }

        public string ApplicationCategory { get; set; }

        public string Metadata { get; set; }

        public string MachineName { get; set; }

        public string WebsiteOrApplicationName { get; set; }

        public bool IsApplication { get; set; }
    }
}
