/*
 * Holds the exceptions of a policy in five kinds: AD users, AD groups, IP ranges, sites and
 * applications. Each kind pairs a single input field for the next entry with the list already
 * excepted; the IP, site and application inputs carry their own validation, and a site may be at
 * most 2048 characters.
 */
using LANDETRO.WebMonitor.UI.Infrastructure;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Web.Mvc;

namespace LANDETRO.WebMonitor.UI.Areas.Manage.Models
{
    public class ExceptionsPanel : PanelBase, IPanel
    {
        /// <summary>
        /// AD user
        /// </summary>
        public string ADUserToExcept { get; set; }
        public IEnumerable<string> ExceptedADUsers { get; set; }

        /// <summary>
        /// AD group
        /// </summary>
        public string ADGroupToExcept { get; set; }
        public IEnumerable<string> ExceptedADGroups { get; set; }

        /// <summary>
        /// IP range
        /// </summary>
        [DisplayName("value")]
        [ValidIPRange(ErrorMessage = "Invalid field value")]
        public string IPToExcept { get; set; }
        public IEnumerable<string> ExceptedIPs { get; set; }

        /// <summary>
        /// Site
        /// </summary>
        [DisplayName("Domain")]
        [SiteValidation(ErrorMessageResourceType = typeof(Resources.Resources), ErrorMessageResourceName = "EnteredUrlNotValid")]
        [StringLength(2048, ErrorMessageResourceType = typeof(Resources.Resources), ErrorMessageResourceName = "UrlToLongMessage")]
        public string SiteToExcept { get; set; }
        public IEnumerable<string> ExceptedSites { get; set; }

        /// <summary>
        /// App
        /// </summary>
        [Remote("ApplicationValidator", "RemoteValidation")]
        [DisplayName("Application")]
        public string AppToExcept { get; set; }
        public IEnumerable<string> ExceptedApplications { get; set; }

        /// <summary>
        /// True only when all five lists are null or hold no items, so a single excepted site makes
        /// the panel non-empty. The pending input fields are not considered.
        /// </summary>
        public bool IsEmpty()
        {
            return
                (ExceptedADUsers == null || !ExceptedADUsers.Any()) &&                
                (ExceptedSites == null || !ExceptedSites.Any()) &&
                (ExceptedApplications == null || !ExceptedApplications.Any())&&
                (ExceptedADGroups == null || !ExceptedADGroups.Any()) &&
                (ExceptedIPs == null || !ExceptedIPs.Any());
        }
    }
}
