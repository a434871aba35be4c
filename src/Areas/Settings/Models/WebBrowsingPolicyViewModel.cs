/*
 * Web browsing policy form with lists of categories, sites and excluded sites, each with its own
 * add-field. It also holds a bandwidth limit made of a size, a unit code and a time scale.
 */
using LANDETRO.WebMonitor.UI.Infrastructure;
using LANDETRO.WebMonitor.UI.Models;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace LANDETRO.WebMonitor.UI.Areas.Settings.Models
{
    public class WebBrowsingPolicyViewModel : InternetPolicy
    {
        [UniqueEntry]
        [Display(Name = "Site")]
        public string SiteToAdd { get; set; }

        [UniqueEntry]
        [Display(Name = "Category")]
        public string CategoryToAdd { get; set; }

        public bool LimitByBandwidth { get; set; }

        /// <summary>
        /// The field is a long, but the range stops at int.MaxValue, so larger values fail
        /// validation even though the type can hold them.
        /// </summary>
        [Display(Name = "Size")]
        [WebMonitorRange(1, int.MaxValue)]
        public long LimitSize { get; set; }

        public int LimitUnit { get; set; }

        public TimeScale TimeScale { get; set; }

        public IEnumerable<CategorySubType> Categories { get; set; }

        public IEnumerable<string> Sites { get; set; }

        public IEnumerable<string> ExcludedSites { get; set; }

        [Display(Name = "Site")]
        [UniqueEntry]
        public string ExcludedSiteToAdd { get; set; }
    }
}
