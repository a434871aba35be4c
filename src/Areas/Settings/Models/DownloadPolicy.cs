/*
 * Extends the internet policy with a list of file types and a list of custom download entries.
 */
using System.Collections.Generic;

namespace LANDETRO.WebMonitor.UI.Areas.Settings.Models
{
    public class DownloadPolicy : InternetPolicy
    {
        public IList<FileType> EntityPolicyList { get; set; }

        public IList<CustomDownloadPolicyEntity> CustomEntityPolicyList { get; set; }
    }
}
