/*
 * A numbered, named category with its collection of CategorySubType entries, each carrying its own
 * action.
 */
using System.Collections.Generic;
using System.Web;

namespace LANDETRO.WebMonitor.UI.Areas.Settings.Models
{
    public class CategoryType
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public IEnumerable<CategorySubType> Subtypes { get; set; }
    }
}
