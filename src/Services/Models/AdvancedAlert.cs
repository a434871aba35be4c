using System;
using System.Collections.Generic;

namespace LANDETRO.WebMonitor.UI.Services.Models
{
    /// <summary>
    /// Service-side counterpart of Areas.Settings.Models.AdvancedAlert, mapped by AutoMapper (see MvcApplication.InitMapper).
    /// </summary>
    public class AdvancedAlert : AlertDetails
    {
        public IEnumerable<string> Categories { get; set; }
    }
}
