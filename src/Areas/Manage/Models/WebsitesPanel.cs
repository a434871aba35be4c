/*
 * Holds the website side of a policy: included sites and web categories, each with a pending
 * entry, a reputation index range and a URL scanning switch. Sites are capped at 2048 characters
 * and categories are checked remotely.
 */
using LANDETRO.WebMonitor.UI.Infrastructure;
using System.Web.UI.WebControls;
using System.ComponentModel.DataAnnotations;
using System.Web.Mvc;

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace LANDETRO.WebMonitor.UI.Areas.Manage.Models
{
    public class WebsitesPanel : PanelBase, IPanel
    {
        /// <summary>
        /// Creating the range here lets IsEmpty call IsDefault without a null check, as long as the
        /// property is not later set to null.
        /// </summary>
        public WebsitesPanel()
        {
            this.RepIndexRange = new RepIndexRange();
        }

        [DisplayName("Domain")]
        [SiteValidation(ErrorMessageResourceType = typeof(Resources.Resources), ErrorMessageResourceName = "EnteredUrlNotValid")]
        [StringLength(2048, ErrorMessageResourceType = typeof(Resources.Resources), ErrorMessageResourceName = "UrlToLongMessage")]
        public string SiteToAdd { get; set; }
        public IEnumerable<string> IncludedSites { get; set; }

        [Remote("WebCategoryValidator", "RemoteValidation")]
        [DisplayName("Website Category")]
        public string WebCategoryToAdd { get; set; }

        public IEnumerable<string> IncludedWebCategories { get; set; }

        public RepIndexRange RepIndexRange { get; set; }

        public bool UrlScanning { get; set; }

        /// <summary>
        /// Empty only when both lists are null or empty, the range is still 0 to 0 and URL scanning
        /// is off; a range of 0 to 40 alone makes it non-empty.
        /// </summary>
        public bool IsEmpty()
        {
            return
                (IncludedSites == null || !IncludedSites.Any()) &&
                (IncludedWebCategories == null || !IncludedWebCategories.Any()) &&
                this.RepIndexRange.IsDefault() && !UrlScanning;
        }
    }

    public class RepIndexRange
    {
        public RepIndexRange()
        {
            this.Start = 0;
            this.End = 0;
        }

        public UInt32 Start { get; set; }

        public UInt32 End { get; set; }

        public bool IsDefault()
        {
            return this.Start == 0 && this.End == 0;
        }
    }
}
