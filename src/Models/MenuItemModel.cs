/*
 * One node of a menu tree: the action, controller and area it routes to, images for its normal and
 * selected states, and links down to SubItems and up to Parent.
 */
using System.Collections.Generic;

namespace LANDETRO.WebMonitor.UI.Models
{
    public class MenuItemModel
    {
        public string Title { get; set; }
        public string Description { get; set; }
        public string Action { get; set; }
        public string Controller { get; set; }
        public string Area { get; set; }
        public bool IsSelected { get; set; }
        public string ImagePath { get; set; }
        public string SelectedImagePath { get; set; }

        public IEnumerable<MenuItemModel> SubItems { get; set; }
        public MenuItemModel Parent { get; set; }
    }
}
