using System;
using System.Collections.Generic;

namespace LANDETRO.WebMonitor.UI.Services.Models
{
    /// <summary>
    /// Service-side counterpart of Areas.Settings.Models.AlertDetails, mapped by AutoMapper (see MvcApplication.InitMapper).
    /// </summary>
    public class AlertDetails : Alert
    {
        public long Threshold { get; set; }
        public IEnumerable<string> NotifyEntities { get; set; }
        public bool NotifyUser { get; set; }
        public string NotifyUserMessage { get; set; }
    }
}
