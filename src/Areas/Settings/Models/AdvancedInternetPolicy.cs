/*
 * Extends the internet policy edit model with a schedule string and lists of included and excluded
 * sites. Each list is paired with a single add-box field that carries UniqueEntry.
 */
using System.Collections.Generic;
using LANDETRO.WebMonitor.UI.Infrastructure;
using System.ComponentModel.DataAnnotations;

namespace LANDETRO.WebMonitor.UI.Areas.Settings.Models
{
    public class AdvancedInternetPolicy : InternetPolicy
    {
        public string Schedule { get; set; }

        public IEnumerable<string> IncludedSites { get; set; }

        [UniqueEntry]
        [Display(Name = "site")]
        public string IncludedSiteToAdd { get; set; }

        public IEnumerable<string> ExcludedSites { get; set; }

        [UniqueEntry]
        [Display(Name = "site")]
        public string ExcludedSiteToAdd { get; set; }
    }
}
