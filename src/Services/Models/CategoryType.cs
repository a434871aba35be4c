using System.Collections.Generic;

namespace LANDETRO.WebMonitor.UI.Services.Models
{
    /// <summary>
    /// A group of website categories.
    /// </summary>
    public class CategoryType
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public IEnumerable<CategorySubType> Subtypes { get; set; }
    }

    /// <summary>
    /// A website category.
    /// </summary>
    public class CategorySubType
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public Areas.Settings.Models.CategoryTypeAction CategoryTypeAction { get; set; }
    }
}
