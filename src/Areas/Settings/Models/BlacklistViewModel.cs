/*
 * View model for the blacklist page, holding lists of users, IPs and sites plus a single Entry
 * field for a new value.
 */
using System.Collections.Generic;
using System.Web;
using LANDETRO.WebMonitor.UI.Infrastructure;

namespace LANDETRO.WebMonitor.UI.Areas.Settings.Models
{
    public class BlacklistViewModel
    {
        /// <summary>
        /// Entry is capped at 8000 characters and must also pass the UniqueEntry and ValidEntry
        /// attributes.
        /// </summary>
        [UniqueEntry]
        [ValidEntry]
        [WebMonitorStringLength(8000)]
        [System.ComponentModel.DataAnnotations.Display(Name = "Value")]
        public string Entry { get; set; }

        public IEnumerable<string> Users { get; set; }

        public IEnumerable<string> Ips { get; set; }

        public IEnumerable<string> Sites { get; set; }
    }
}
