/*
 * Feeds a multiple-select dialog: which list it is for, single items each tagged with a category
 * name, and named grouping items.
 */
using System.Collections.Generic;

namespace LANDETRO.WebMonitor.UI.Areas.Manage.Models
{
    public class MultipleSelectModal
    {
        public MultipleSelectModalType ModalFor { get; set; }

        public IEnumerable<SingleItem> SingleItems { get; set; }

        public IEnumerable<GroupingItem> GroupingItems { get; set; }    
    }

    public class SingleItem
    {
        public string Name {get; set;}

        public string Category { get; set; }
    }

    public class GroupingItem
    {
        public string Name { get; set; }
    }
}
