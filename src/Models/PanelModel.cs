/*
 * Describes a panel: its title, an optional list of key/value options, and the action, controller
 * and route values it points to.
 */
using System.Collections.Generic;
using System.Web.Routing;

namespace LANDETRO.WebMonitor.UI.Models
{
    public class PanelModel
    {
        public string Title { get; set; }
        public bool OptionsEnabled { get; set; }
        public IEnumerable<KeyValuePair<string, string>> OptionsList { get; set; }
        public string ActionName { get; set; }
        public string ControllerName { get; set; }
        public RouteValueDictionary RouteValues { get; set; }
    }
}
