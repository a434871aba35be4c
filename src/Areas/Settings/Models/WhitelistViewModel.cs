/*
 * Temporary whitelist form in which each existing entry names a site valid until a set time,
 * grouped by users and by IPs. Its input fields cover an entry, a site, a duration in hours and an
 * end time.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using LANDETRO.WebMonitor.UI.Infrastructure;

namespace LANDETRO.WebMonitor.UI.Areas.Settings.Models
{
    public class TemporaryWhitelistEntry
    {
        public string Name { get; set; }
        public string Site { get; set; }
        public DateTime ValidUntil { get; set; }
    }

    public class TemporaryWhitelistViewModel
    {
        [Display(Name = "Value")]
        [ValidEntry]
        [WebMonitorStringLength(8000)]
        public string Entry { get; set; }

        [WebMonitorRequired(AllowEmptyStrings = false)]
        [WebMonitorStringLength(8000)]
        public string Site { get; set; }

        /// <summary>
        /// ValidFor and ValidUntil are both required, so a post must carry an hour count and an end
        /// time together.
        /// </summary>
        [WebMonitorRequired]
        [Display(Name = "Hours")]
        public int ValidFor { get; set; }

        [WebMonitorRequired]
        [Display(Name = "Until")]
        [DataType(DataType.DateTime)]
        public DateTime ValidUntil { get; set; }

        public IEnumerable<TemporaryWhitelistEntry> Users { get; set; }

        public IEnumerable<TemporaryWhitelistEntry> Ips { get; set; }
    }
}
