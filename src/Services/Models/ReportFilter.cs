/*
 * Describes which logged traffic a report covers. It holds a period, then include and exclude
 * lists for users, groups, categories, websites, policies, engines, search terms, content types,
 * policy actions and policy types. No rule here relates an include list to its exclude list.
 */
using System;
using System.Collections.Generic;

namespace LANDETRO.WebMonitor.UI.Services.Models
{
    /// <summary>
    /// Service-side counterpart of Areas.Reports.Models.ReportFilter, mapped by AutoMapper (see MvcApplication.InitMapper).
    /// </summary>
    public class ReportFilter
    {
        /// <summary>
        /// The start and end dates are the ones that count when DateRangeType is Custom; the named
        /// periods set the range themselves.
        /// </summary>
        public DateTime DateRangeStart { get; set; }
        public DateTime DateRangeEnd { get; set; }
        public IEnumerable<string> IncludeUsers { get; set; }
        public IEnumerable<string> ExcludeUsers { get; set; }
        public IEnumerable<string> IncludeGroups { get; set; }
        public IEnumerable<string> ExcludeGroups { get; set; }
        public IEnumerable<string> IncludeCategories { get; set; }
        public IEnumerable<string> ExcludeCategories { get; set; }
        public IEnumerable<string> IncludeWebsites { get; set; }
        public IEnumerable<string> ExcludeWebsites { get; set; }
        public IEnumerable<string> IncludePolicies { get; set; }
        public IEnumerable<string> ExcludePolicies { get; set; }
        public IEnumerable<string> IncludeEngines { get; set; }
        public IEnumerable<string> ExcludeEngines { get; set; }
        public IEnumerable<string> IncludeSearchTerms { get; set; }
        public IEnumerable<string> ExcludeSearchTerms { get; set; }
        public IEnumerable<string> IncludeContentTypes { get; set; }
        public IEnumerable<string> ExcludeContentTypes { get; set; }
        public ReportDateRangeType DateRangeType { get; set; }
        /// <summary>
        /// The middle ReportOnData values depend on the report kind: for example, DownloadAllowed
        /// means downloads in a bandwidth report and allowed requests in an activity report.
        /// </summary>
        public ReportOnData ReportOn { get; set; }
        public IEnumerable<ReportPolicyAction> IncludePolicyActions { get; set; }
        public IEnumerable<ReportPolicyAction> ExcludePolicyActions { get; set; }
        public IEnumerable<ReportPolicyType> IncludePolicyTypes { get; set; }
        public IEnumerable<ReportPolicyType> ExcludePolicyTypes { get; set; }
    }
}
