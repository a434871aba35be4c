/*
 * Numbered, named category holding its file types as public fields, not properties.
 */
using System.Collections.Generic;

namespace LANDETRO.WebMonitor.UI.Areas.Settings.Models
{
    public class FileTypeCategory
    {
        public int ID;
        public string Name;
        public IEnumerable<FileType> FileTypes;
    }
}
