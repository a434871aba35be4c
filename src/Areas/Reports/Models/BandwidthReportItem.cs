/*
 * One row of a bandwidth report: an item's id and name, plus total, download and upload amounts
 * and their percentages, all held as strings.
 */
namespace LANDETRO.WebMonitor.UI.Areas.Reports.Models
{
	public class BandwidthReportItem
	{
		public long Id { get; set; }
		public string Name { get; set; }
		
		public string Bandwidth { get; set; }
		public string BandwidthPercentage { get; set; }

		public string Download { get; set; }
		public string DownloadPercentage { get; set; }

		public string Upload { get; set; }
		public string UploadPercentage { get; set; }
	}
}
