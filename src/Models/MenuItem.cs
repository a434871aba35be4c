/*
 * Menu entry with its name and flags for whether it is selected and authorized.
 */
namespace LANDETRO.WebMonitor.UI.Models
{
    public class MenuItem
    {
        public string Name { get; set; }

        public bool IsSelected { get; set; }

        public bool IsAuthorized { get; set; }
    }
}
