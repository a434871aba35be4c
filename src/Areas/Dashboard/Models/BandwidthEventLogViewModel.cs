/*
 * One bandwidth log line, with the URL kept in full and without its query string, and with time
 * and transfer sizes held as preformatted text.
 */
using System;

namespace LANDETRO.WebMonitor.UI.Areas.Dashboard.Models
{
    public class BandwidthEventLogViewModel 
    {
        public Int32 Index { get; set; }

        public string URL { get; set; }

        public string UrlWithoutQueryString { get; set; }

        public string Time { get; set; }

        public string Download { get; set; }
        
        public string Upload { get; set; }

        public string User { get; set; }

        public string IP { get; set; }
    }
}
