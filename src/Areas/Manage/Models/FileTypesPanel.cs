/*
 * Holds the file types, file type categories and custom file types a policy includes, each with a
 * pending entry checked remotely, plus antivirus scanning options. The download window option
 * carries RequiredIfTrue tied to AvScanning.
 */
using LANDETRO.WebMonitor.UI.Infrastructure;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Web.Mvc;

namespace LANDETRO.WebMonitor.UI.Areas.Manage.Models
{
    public class FileTypesPanel : PanelBase, IPanel
    {
        [Remote("FileTypeValidator", "RemoteValidation")]
        [DisplayName("File Type")]
        public string FileTypeToAdd { get; set; }

        public IEnumerable<string> InlcudedFileTypes { get; set; }

        [Remote("FileTypeCategoryValidator", "RemoteValidation")]
        [DisplayName("File Type Category")]
        public string CategoryToAdd { get; set; }

        public IEnumerable<string> IncludedCategories { get; set; }

        [Remote("CustomFileTypeValidator", "RemoteValidation")]
        [DisplayName("Custom File Type")]
        public string CustomFileTypeToAdd { get; set; }

        public IEnumerable<string> InlcudedCustomFileTypes { get; set; }

        public bool AvScanning { get; set; }

        public AvSettings AvSettings { get; set; }

        [RequiredIfTrue("AvScanning", "Enable AV Scanning First")]
        public bool DownloadWindow { get; set; }        

        /// <summary>
        /// Empty only when all three lists are null or empty and both AvScanning and DownloadWindow
        /// are off; AvSettings plays no part, so settings alone never make the panel non-empty.
        /// </summary>
        public bool IsEmpty()
        {
            return 
                (InlcudedFileTypes == null || !InlcudedFileTypes.Any()) &&
                (InlcudedCustomFileTypes == null || !InlcudedCustomFileTypes.Any()) &&
                (IncludedCategories == null || !IncludedCategories.Any()) && !AvScanning && !DownloadWindow;
        }
    }
}
