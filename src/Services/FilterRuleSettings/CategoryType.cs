using System.Collections.Generic;

namespace LANDETRO.WebMonitor.UI.Services.FilterRuleSettings
{
    /// <summary>
    /// A group of website categories, as the policy editor's picker lists them.
    /// </summary>
    public class CategoryType
    {
        public string Name { get; set; }
        public IEnumerable<Category> Categories { get; set; }
    }

    /// <summary>
    /// A website category.
    /// </summary>
    public class Category
    {
        public string Name { get; set; }
    }
}
