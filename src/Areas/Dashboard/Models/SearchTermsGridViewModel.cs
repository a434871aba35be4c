/*
 * One search term row, with its count as an int and its percentage as preformatted text.
 */
using System;

namespace LANDETRO.WebMonitor.UI.Areas.Dashboard.Models
{
    public class SearchTermsGridViewModel
    {
        public Int64 Index { get; set; }

        public Int64 Id { get; set; }

        public string Name { get; set; }

        public int Count { get; set; }

        public string Percentage { get; set; }
    }
}
