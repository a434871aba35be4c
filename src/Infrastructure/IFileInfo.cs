namespace LANDETRO.WebMonitor.UI.Infrastructure
{
    using System;

    public interface IFileInfo
    {
        /// <summary>
        /// Abstracted so file timestamps can be substituted in tests.
        /// </summary>
        DateTime GetFileLastWriteTimeStamp(string filename);
    }
}
