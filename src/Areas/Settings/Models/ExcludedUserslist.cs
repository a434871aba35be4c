/*
 * Lists the users excluded from search-term monitoring, each with a name and a user type, and adds
 * separate input fields for a new user name and a new IP.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using LANDETRO.WebMonitor.UI.Infrastructure;
using LANDETRO.WebMonitor.UI.Services.Models;
using Resources;

namespace LANDETRO.WebMonitor.UI.Areas.Settings.Models
{
    public class SearchTermsMonitoringExcludedUser
    {
        public string Name { get; set; }
        public PolicyUserType UserType { get; set; }
    }

    public class ExcludedUsersList
    {
        public IEnumerable<SearchTermsMonitoringExcludedUser> ExcludedUsers { get; set; }

        [Display(Name = "User")]
        [UniqueEntry]
        public string UserToAdd { get; set; }

        [Display(Name = "IP")]
        [UniqueEntry]
        public string IPToAdd { get; set; }
    }
}
