/*
 * Logging settings form with a logging status and six string lists: excluded and full-URL sets of
 * entities, categories and domains. It has a single add-field for each list and two retention
 * periods.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using LANDETRO.WebMonitor.UI.Infrastructure;
using Resources;

namespace LANDETRO.WebMonitor.UI.Areas.Settings.Models
{
    public class LoggingOptions
    {
        public LoggingStatus Status { get; set; }
        public IEnumerable<string> ExcludedEntities { get; set; }
        public IEnumerable<string> ExcludedCategories { get; set; }
        public IEnumerable<string> ExcludedDomains { get; set; }
        public IEnumerable<string> FullUrlEntities { get; set; }
        public IEnumerable<string> FullUrlCategories { get; set; }
        public IEnumerable<string> FullUrlDomains { get; set; }

        /// <summary>
        /// Each ...ToAdd string supplies one new value for the matching list above, and validation
        /// messages label it "value".
        /// </summary>
        [Display(Name = "value")]
        [UniqueEntry]
        public string ExcludedEntityToAdd { get; set; }

        [UniqueEntry]
        [Display(Name = "value")]
        public string ExcludedCategoryToAdd { get; set; }

        [Display(Name = "value")]
        [UniqueEntry]
        public string ExcludedDomainToAdd { get; set; }

        [Display(Name = "value")]
        [UniqueEntry]
        public string FullUrlEntityToAdd { get; set; }

        [UniqueEntry]
        [Display(Name = "value")]
        public string FullUrlCategoryToAdd { get; set; }

        [Display(Name = "value")]
        [UniqueEntry]
        public string FullUrlDomainToAdd { get; set; }

        /// <summary>
        /// Both retention fields must lie between 1 and 10000, so zero or a negative count fails
        /// validation.
        /// </summary>
        [WebMonitorRequired]
        [WebMonitorRange(1, 10000)]
        [Display(Name = "value")]
        public int RetentionDays { get; set; }

        [WebMonitorRequired]
        [WebMonitorRange(1, 10000)]
        [Display(Name = "value")]
        public int DetailedRetentionDays { get; set; }
    }
}
