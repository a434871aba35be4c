using System.Collections.Generic;

namespace LANDETRO.WebMonitor.UI.Services.Models
{
    /// <summary>
    /// A group of the file types the gateway recognises.
    /// </summary>
    public class FileTypeCategory
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public IEnumerable<FileType> FileTypes { get; set; }
    }

    /// <summary>
    /// A file type the gateway recognises by its content type.
    /// </summary>
    public class FileType
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string ContentType { get; set; }
    }
}
