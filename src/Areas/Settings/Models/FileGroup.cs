/*
 * Names a set of file types and carries a description and a group label alongside them.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace LANDETRO.WebMonitor.UI.Areas.Settings.Models
{
    public class FileGroup
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public string Group { get; set; }
        public IEnumerable<FileType> FileTypes { get; set; }
    }
}
