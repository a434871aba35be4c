/*
 * Holds antivirus engine settings. A new instance turns both engine flags on, and EnginesStatus,
 * keyed by update entity, stays null until it is assigned.
 */
using System.Collections.Generic;
using LANDETRO.WebMonitor.UI.Models;

namespace LANDETRO.WebMonitor.UI.Areas.Manage.Models
{
    public class AvSettings
    {
        public AvSettings()
        {
            this.UseBitDefender = true;
            this.UseKaspersky = true;
        }
        public bool UseBitDefender { get; set; }
        public bool UseKaspersky { get; set; }

        public Dictionary<AutoUpdateEntity, AvStatus> EnginesStatus { get; set; }
    }
}
