/*
 * Holds the list of items that make up a menu.
 */
namespace LANDETRO.WebMonitor.UI.Models
{
    using System.Collections.Generic;

    public class MenuModel
    {
        public IList<MenuItem> MenuItems { get; set; }
    }
}
