/*
 * Criteria that narrow a report: a date range and ten include/exclude pairs, covering users,
 * groups, categories, websites, policies, policy actions, policy types, engines, search terms and
 * content types.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Web;
using LANDETRO.WebMonitor.UI.Infrastructure;

namespace LANDETRO.WebMonitor.UI.Areas.Reports.Models
{
    public class ReportFilter
    {
        /// <summary>
        /// DateRangeType sits alongside explicit start and end dates.
        /// </summary>
        public ReportDateRangeType DateRangeType { get; set; }

        /// <summary>
        /// Both dates share the display name "Date"; as non-nullable DateTime, an unposted value
        /// stays DateTime.MinValue.
        /// </summary>
        [Display(Name = "Date")]
        public DateTime DateRangeStart { get; set; }

        [Display(Name = "Date")]
        public DateTime DateRangeEnd { get; set; }

        public ReportOnData ReportOn { get; set; }
        /// <summary>
        /// Each Include list is paired with an Exclude list of the same element type, so a
        /// dimension can be narrowed both ways.
        /// </summary>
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
        /// <summary>
        /// Policy actions and policy types use enum values instead of strings.
        /// </summary>
        public IEnumerable<ReportPolicyAction> IncludePolicyActions { get; set; }
        public IEnumerable<ReportPolicyAction> ExcludePolicyActions { get; set; }
        public IEnumerable<ReportPolicyType> IncludePolicyTypes { get; set; }
        public IEnumerable<ReportPolicyType> ExcludePolicyTypes { get; set; }
        public IEnumerable<string> IncludeEngines { get; set; }
        public IEnumerable<string> ExcludeEngines { get; set; }
        public IEnumerable<string> IncludeSearchTerms { get; set; }
        public IEnumerable<string> ExcludeSearchTerms { get; set; }
        public IEnumerable<string> IncludeContentTypes { get; set; }
        public IEnumerable<string> ExcludeContentTypes { get; set; }


        /// <summary>
        /// Single pending entries to add to the lists, each marked UniqueEntry; there are six such
        /// fields, and none for groups or content types.
        /// </summary>
        [UniqueEntry]
        [Display(Name = "value")]
        public string UserToAdd { get; set; }

        [UniqueEntry]
        [Display(Name = "category")]
        public string CategoryToAdd { get; set; }

        [UniqueEntry]
        [Display(Name = "domain")]
        public string DomainToAdd { get; set; }
        
        [UniqueEntry]
        [Display(Name = "policy")]
        public string PolicyToAdd { get; set; }
        
        [Display(Name = "engine")]
        [UniqueEntry]
        public string EngineToAdd { get; set; }
        
        [UniqueEntry]
        [Display(Name = "search term")]
        public string SearchTermToAdd { get; set; }

        /// <summary>
        /// Plain strings with no validation attributes, one for the include side and one for the
        /// exclude side of users.
        /// </summary>
        public string InvalidIncludeUser { get; set; }
        public string InvalidExcludeUser { get; set; }
    }
}
