/*
 * Base alert with an int id, a name and an active flag. AlertDetails and every alert model built
 * on it inherit the required 255-character Name rule.
 */
using LANDETRO.WebMonitor.UI.Infrastructure;
using LANDETRO.WebMonitor.UI.Common;
using System.ComponentModel.DataAnnotations;

namespace LANDETRO.WebMonitor.UI.Areas.Settings.Models
{
    public class Alert
    {
        public int Id
        {
            get;
            set;
        }

        [WebMonitorStringLength(255)]
        [WebMonitorRequired]
        [Display(Name = "Name")]
        public string Name
        {
            get;
            set;
        }

        public bool Active
        {
            get;
            set;
        }
    } // Alert class
} // Settings namespace
