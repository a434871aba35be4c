/*
 * Holds one entry labelled "User/IP": a Name of 1 to 255 characters that must also pass
 * ValidAccessControlEntry, plus an IsUser flag.
 */
using System.Web;
using LANDETRO.WebMonitor.UI.Infrastructure;
using System.ComponentModel.DataAnnotations;
using LANDETRO.WebMonitor.UI.Common;

namespace LANDETRO.WebMonitor.UI.Areas.Settings.Models
{
    public class AccessControlEntry
    {
        [Required]
        [StringLength(255, MinimumLength=1)]
        [ValidAccessControlEntry]
        [Display(Name="User/IP")]
        public string  Name { get; set; }
        public bool IsUser { get; set; }
    }
}
