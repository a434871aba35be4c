/*
 * Turns a report summary from the services layer into the UI's ReportBase, replacing status,
 * period and schedule codes with localized resource text when a matching resource exists.
 */
using Resources;

namespace LANDETRO.WebMonitor.UI.Areas.Reports.Models
{
    public static class Conversion
    {
        public static ReportBase ConvertReportBase(Services.Models.ReportBase serverReport)
        {
            // LastRun is upper-cased before lookup, so "done" is looked up as "DONE"; a null
            // LastRun becomes the empty key.
            var lastRunStatus = Resources.Resources.ResourceManager.GetString((serverReport.LastRun ?? string.Empty).ToUpperInvariant());
            var reportPeriod = Resources.Resources.ResourceManager.GetString(serverReport.ReportPeriodString);
            var reportSchedule = Resources.Resources.ResourceManager.GetString(serverReport.ScheduleString);

            // GetString returns null for an unknown key, so each text field falls back to the
            // server's raw code, for example an unmatched period code is shown unchanged.
            return new ReportBase
                       {
                           ID = serverReport.ID,
                           Name = serverReport.Name,
                           LastRun = string.IsNullOrEmpty(lastRunStatus) ? serverReport.LastRun : lastRunStatus,
                           ReportPeriodString = string.IsNullOrEmpty(reportPeriod) ? serverReport.ReportPeriodString : reportPeriod,
                           ScheduleString = string.IsNullOrEmpty(reportSchedule) ? serverReport.ScheduleString : reportSchedule,
                           Starred = serverReport.Starred,
                           Template = serverReport.Template
                       };
        }
    }
}
