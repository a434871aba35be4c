/*
 * Implements IFileInfo by reading a file's last write time, in local time, through
 * System.IO.FileInfo.
 */
using System;
using System.IO;
using System.Web;

namespace LANDETRO.WebMonitor.UI.Infrastructure
{
    public class FileInfoWrapper : IFileInfo
    {
        public System.DateTime GetFileLastWriteTimeStamp(string filename)
        {
            var fileInfo = new FileInfo(filename);
            return fileInfo.LastWriteTime;
        }
    }
}
