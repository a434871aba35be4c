/*
 * Holds the applications and application categories a policy includes, plus one pending entry of
 * each. Both entry fields are checked remotely by RemoteValidation actions before submission.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Web.Mvc;

namespace LANDETRO.WebMonitor.UI.Areas.Manage.Models
{
    public class ApplicationsPanel : PanelBase, IPanel
    {
        [DisplayName("Application")]
        [Remote("ApplicationValidator", "RemoteValidation")]
        public string AppToAdd { get; set; }

        public IEnumerable<string> IncludedApplications { get; set; }

        [Remote("ApplicationCategoryValidator", "RemoteValidation")]
        [DisplayName("Application Category")]
        public string AppCatToAdd { get; set; }

        public IEnumerable<string> IncludedApplicationsCategory { get; set; }

        /// <summary>
        /// Empty only when both lists are null or have no items; a null list counts the same as an
        /// empty one.
        /// </summary>
        public bool IsEmpty()
        {
            return 
                (IncludedApplications == null || !IncludedApplications.Any()) &&
                (IncludedApplicationsCategory == null || !IncludedApplicationsCategory.Any());            
        }
    }
}
