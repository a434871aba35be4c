/*
 * One logged search: the term, the time as text, the user and the search engine.
 */
using System;

namespace LANDETRO.WebMonitor.UI.Areas.Dashboard.Models
{
    public class SearchTermsLogGridViewModel
    {
        public Int64 Index { get; set; }

        public string SearchTerm { get; set; }

        public string Time { get; set; }

        public string User { get; set; }

        public string SearchEngine { get; set; }
    }
}
