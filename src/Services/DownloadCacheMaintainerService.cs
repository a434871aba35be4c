using System;
using System.IO;
using LANDETRO.WebMonitor.UI.Helpers;

namespace LANDETRO.WebMonitor.UI.Services
{
    /// <summary>
    /// The folder where the gateway keeps scanned downloads until they are fetched.
    /// </summary>
    public class DownloadCacheMaintainerService
    {
        /// <summary>
        /// Removes a served file from the scanning folder; a name outside the folder is ignored.
        /// </summary>
        public void DeleteCachedFile(string fileName)
        {
            string folder = RegistryHelper.GetValue<string>("SOFTWARE\\LANDETRO\\WebMonitor", "ScanningDirectory", Convert.ToString);
            if (string.IsNullOrEmpty(folder))
            {
                return;
            }
            string root = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string path = Path.GetFullPath(Path.Combine(root, fileName));
            if (path.StartsWith(root, StringComparison.Ordinal) && File.Exists(path))
            {
                File.Delete(path);
            }
        }
    }
}
