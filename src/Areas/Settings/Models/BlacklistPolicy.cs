/*
 * WBPolicy holds the base fields: a numeric id, name, description and enabled flag.
 * BlacklistPolicy adds lists of sites and users, each with a matching exclusion list.
 */
using System.Collections.Generic;

namespace LANDETRO.WebMonitor.UI.Areas.Settings.Models
{
    public class WBPolicy
    {
        public long Id { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public bool Enabled { get; set; }
    }

    public class BlacklistPolicy : WBPolicy
    {
        public IEnumerable<string> Sites { get; set; }

        public IEnumerable<string> ExcludedSites { get; set; }

        public IEnumerable<string> Users { get; set; }

        public IEnumerable<string> ExcludedUsers { get; set; }
    }
}
