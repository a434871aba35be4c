using LANDETRO.WebMonitor.UI.Models;

namespace LANDETRO.WebMonitor.UI.Areas.Settings.Models
{
    /// <summary>
    /// A file type of a download or virus-scanning policy and the action taken on it.
    /// </summary>
    public class FileType
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string ContentType { get; set; }
        public PolicyActionType PolicyAction { get; set; }
        public bool IsScanned { get; set; }
        public bool ProgressWindow { get; set; }
    }
}
