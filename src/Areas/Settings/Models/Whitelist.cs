/*
 * The whitelist policy builds on the blacklist policy and adds a whitelist type, a temporary type,
 * an end date and a duration in hours. The view model holds users, IPs and sites, plus one entry
 * field of up to 8000 characters.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using LANDETRO.WebMonitor.UI.Infrastructure;
using LANDETRO.WebMonitor.UI.Services.Models;

namespace LANDETRO.WebMonitor.UI.Areas.Settings.Models
{
    public class WhitelistPolicy : BlacklistPolicy
    {
        public WhitelistPolicyType Type { get; set; }
        public TemporaryPolicyType TemporaryType { get; set; }
        public DateTime DateUntilActive { get; set; }
        public double HoursActive { get; set; }
    }

    public class WhitelistViewModel
    {
        [WebMonitorStringLength(8000)]
        [Display(Name = "Value")]
        [UniqueEntry]
        [ValidEntry]
        public string Entry { get; set; }
        public IEnumerable<string> Users { get; set; }
        public IEnumerable<string> Ips { get; set; }
        public IEnumerable<string> Sites { get; set; }
    }
}
