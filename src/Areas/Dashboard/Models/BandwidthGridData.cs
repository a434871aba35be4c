/*
 * Bandwidth grid request and row types. The base request pairs page state with a column name, and
 * the details request adds a list of top IDs. Each details row holds a combined upload/download
 * figure and its percentage as text.
 */
namespace LANDETRO.WebMonitor.UI.Areas.Dashboard.Models
{
    using System;
    using System.Collections.Generic;

    public class BandwidthGridData 
    {
        public BandwidthData BandwidthData { get; set; }

        public string ColumnName { get; set; }
    }

    public class BandwidthDetailsGridData : BandwidthGridData
    {
        /// <summary>
        /// Nothing here requires a value, so this may be null or empty.
        /// </summary>
        public IEnumerable<Int64> TopIDList { get; set; }
    }

    public class BandwidthDetailsGridViewModel
    {
        public Int64 Index { get; set; }

        public Int64 ID { get; set; }

        public string Name { get; set; }

        public string UploadDownload { get; set; }

        public string DownloadUploadPercentage { get; set; }
    }
}
