/*
 * Page heading text plus switches for the date range picker and the report export option.
 */
namespace LANDETRO.WebMonitor.UI.Models
{
    public class PageTitleModel
    {
        public string PageTitle { get; set; }
        public bool ShowRangePicker { get; set; }
        public bool ShowReportExportOption { get; set; }
    }
}
