using System.Collections.Generic;

namespace LANDETRO.WebMonitor.UI.Services.FileTypeSettings
{
    /// <summary>
    /// Every file type the scanning engine recognizes, grouped by category.
    /// </summary>
    public class FileTypeCategoryList
    {
        public IEnumerable<FileTypeCategory> CategoriesList { get; set; }
    }

    public class FileTypeCategory
    {
        public string Name { get; set; }
        public IEnumerable<FileType> FileTypes { get; set; }
    }

    public class FileType
    {
        public string Name { get; set; }
    }
}
