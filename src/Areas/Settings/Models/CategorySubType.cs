/*
 * A numbered, named subcategory together with the action set for it.
 */
namespace LANDETRO.WebMonitor.UI.Areas.Settings.Models
{
    public class CategorySubType
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public CategoryTypeAction CategoryTypeAction { get; set; }
    }
}
