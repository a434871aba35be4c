/*
 * Holds who a policy applies to: AD users, AD groups and IP ranges, each as a pending entry field
 * and the list already included. Only the IP entry carries validation here.
 */
using LANDETRO.WebMonitor.UI.Infrastructure;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace LANDETRO.WebMonitor.UI.Areas.Manage.Models
{
    public class UsersPanel : PanelBase, IPanel
    {
        public string ADUserToAdd { get; set; }
        public IEnumerable<string> IncludedADUsers { get; set; }

        public string ADGroupToAdd { get; set; }
        public IEnumerable<string> IncludedADGroups { get; set; }

        [DisplayName("value")]
        [ValidIPRange(ErrorMessage = "Invalid field value")]
        public string IPToAdd { get; set; }
        public IEnumerable<string> IncludedIPs { get; set; }

        /// <summary>
        /// Empty only when all three lists are null or have no items; pending entries do not count.
        /// </summary>
        public bool IsEmpty()
        {
            return 
                   (IncludedADUsers == null || !IncludedADUsers.Any()) && 
                   (IncludedADGroups == null || !IncludedADGroups.Any()) && 
                   (IncludedIPs == null || !IncludedIPs.Any());
        }
    }
}
