/*
 * Bundles one web category record, a sequence of application category records and the search text
 * into a single model.
 */
namespace LANDETRO.WebMonitor.UI.Areas.Dashboard.Models
{
    using System.Collections.Generic;

    public class CategoryLookup
    {
        public WebCatageoryLookup WebCategoryLookup { get; set; }
        public IEnumerable<ApplicationCategoryLookup> AppCategoryLookup { get; set; }
        public string SearchInput { get; set; }

        public CategoryLookup()
        { }
    }
}
