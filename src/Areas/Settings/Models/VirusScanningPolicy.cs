/*
 * Internet policy with per-file-type rules, custom security entries and one switch for each of
 * three scanning engines.
 */
using System.Collections.Generic;

namespace LANDETRO.WebMonitor.UI.Areas.Settings.Models
{
    public class VirusScanningPolicy : InternetPolicy
    {
        public IList<FileType> EntityPolicyList { get; set; }

        public IList<CustomSecurityPolicyEntity> CustomEntityPolicyList { get; set; }

        public bool UseBitDefender { get; set; }
        public bool UseKaspersky { get; set; }
        public bool UseVipre { get; set; }
    }
}
