using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using LANDETRO.WebMonitor.UI.Services.Dal;
using LANDETRO.WebMonitor.UI.Services.Models;

namespace LANDETRO.WebMonitor.UI.Services
{
    /// <summary>
    /// The stored report definitions.
    /// </summary>
    public class ReportSettingsService
    {
        /// <summary>
        /// Names of every report but the given one.
        /// </summary>
        public IEnumerable<string> GetOtherReportNames(string reportId)
        {
            return Database.Query("SELECT Name FROM Reports WHERE Id <> @p0", r => r.GetString(0), reportId ?? string.Empty);
        }

        /// <summary>
        /// The stored definition of a report, or null when there is none.
        /// </summary>
        public Report GetReportData(string reportId)
        {
            AddOfferedReports();
            var xml = Database.Query("SELECT Data FROM Reports WHERE Id = @p0", r => r.GetString(0), reportId).FirstOrDefault();
            if (xml == null)
            {
                return null;
            }
            return SettingsStore.FromXml<Report>(xml);
        }

        /// <summary>
        /// The names of the website categories, as reports filter on them.
        /// </summary>
        public IEnumerable<string> GetWebsiteCategories()
        {
            return Database.Query("SELECT Name FROM Categories ORDER BY Name", r => r.GetString(0));
        }

        /// <summary>
        /// The website categories by group.
        /// </summary>
        public IEnumerable<FilterRuleSettings.CategoryType> GetWebsiteCategoryGroups()
        {
            return new PolicySettingsService().GetWebsiteContentCategories().Select(g => new FilterRuleSettings.CategoryType
            {
                Name = g.Name,
                Categories = g.Subtypes.Select(c => new FilterRuleSettings.Category { Name = c.Name }).ToList()
            }).ToList();
        }

        /// <summary>
        /// The reports of a list: General every report, Starred the starred ones, else the
        /// reports of that kind; by name, with the schedule, the period and the last run as
        /// resource keys (the last run is its time when it has run).
        /// </summary>
        public IEnumerable<ReportBase> GetReportEntries(ReportType type)
        {
            AddOfferedReports();
            var lastRuns = Database.Query("SELECT ReportId, MAX(GenerationDate) FROM ReportHistory GROUP BY ReportId", r => new { Id = r.GetString(0), Time = r.GetDateTime(1) })
                                   .ToDictionary(r => r.Id, r => r.Time);
            return Database.Query("SELECT Data FROM Reports ORDER BY Name", r => SettingsStore.FromXml<Report>(r.GetString(0)))
                .Where(report => type == ReportType.General || (type == ReportType.Starred ? report.Starred : report.Type == type))
                .Select(report => new ReportBase
                {
                    ID = report.ID,
                    SourceID = report.SourceID,
                    Name = report.Name,
                    Starred = report.Starred,
                    Template = report.Template,
                    ReportPeriodString = report.Filter.DateRangeType.ToString(),
                    ScheduleString = !report.Schedule.ScheduleEnabled ? "None" : report.Schedule.ScheduleType == ReportScheduleType.RunOnceOnSetDate ? "Once" : report.Schedule.ScheduleType.ToString(),
                    LastRun = lastRuns.ContainsKey(report.ID) ? lastRuns[report.ID].ToString("g", CultureInfo.CurrentCulture) : "NA"
                }).ToList();
        }

        /// <summary>
        /// The files the report scheduler generated, newest first.
        /// </summary>
        public IEnumerable<ReportHistory> GetReportHistory()
        {
            return Database.Query("SELECT GenerationDate, ExportType, StartDate, EndDate, Path FROM ReportHistory ORDER BY GenerationDate DESC", ReadHistory);
        }

        /// <summary>
        /// The files generated for one report, newest first.
        /// </summary>
        public IEnumerable<ReportHistory> GetReportHistory(string reportId)
        {
            return Database.Query("SELECT GenerationDate, ExportType, StartDate, EndDate, Path FROM ReportHistory WHERE ReportId = @p0 ORDER BY GenerationDate DESC", ReadHistory, reportId);
        }

        /// <summary>
        /// Stores a report's definition; one without an ID is a new report (not a template) and
        /// gets one. A stored report is the source of its own user filters.
        /// </summary>
        public void UpdateReportData(Report report)
        {
            if (string.IsNullOrEmpty(report.ID))
            {
                report.ID = Guid.NewGuid().ToString();
                report.Template = false;
            }
            report.SourceID = report.ID;
            Database.Execute("INSERT OR REPLACE INTO Reports (Id, Name, Data) VALUES (@p0, @p1, @p2)", report.ID, report.Name, SettingsStore.ToXml(report));
        }

        /// <summary>
        /// Stars or unstars a report; false when there is no such report.
        /// </summary>
        public bool SetFavorite(string reportId, bool favorite)
        {
            var report = GetReportData(reportId);
            if (report == null)
            {
                return false;
            }
            report.Starred = favorite;
            UpdateReportData(report);
            return true;
        }

        /// <summary>
        /// Removes a report and its history; the reports the program offers stay (false).
        /// </summary>
        public bool RemoveReport(string reportId)
        {
            var report = GetReportData(reportId);
            if (report == null || report.Template)
            {
                return false;
            }
            Database.Execute("DELETE FROM ReportHistory WHERE ReportId = @p0", reportId);
            return Database.Execute("DELETE FROM Reports WHERE Id = @p0", reportId) > 0;
        }

        /// <summary>
        /// The folder the report scheduler writes generated files to unless a report names
        /// another.
        /// </summary>
        public static string ReportsFolder
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "App_Data", "Reports"); }
        }

        // The reports the program offers: id, name, kind, template (its layout and query) and the
        // traffic it is on. The dashboard's report viewer shows the Dashboard* ones.
        private static readonly object[][] OfferedReports =
        {
            new object[] { "DashboardBandwidthAllBandwidth", "Bandwidth - All Bandwidth", ReportType.Bandwidth, "Bandwidth", ReportOnData.All },
            new object[] { "DashboardBandwidthDownloadOnly", "Bandwidth - Download Only", ReportType.Bandwidth, "Bandwidth", ReportOnData.DownloadAllowed },
            new object[] { "DashboardBandwidthUploadOnly", "Bandwidth - Upload Only", ReportType.Bandwidth, "Bandwidth", ReportOnData.UploadFiltered },
            new object[] { "DashboardActivityAllActivity", "Activity - All Activity", ReportType.Activity, "Activity", ReportOnData.All },
            new object[] { "DashboardActivityAllowedOnly", "Activity - Allowed Only", ReportType.Activity, "Activity", ReportOnData.DownloadAllowed },
            new object[] { "DashboardActivitySearches", "Activity - Searches", ReportType.Activity, "Searches", ReportOnData.All },
            new object[] { "DashboardActivityFilteredOnlyByPolicy", "Activity - Filtered Only by Policy", ReportType.Activity, "Activity", ReportOnData.UploadFiltered },
            new object[] { "DashboardActivityFilteredOnlyByAction", "Activity - Filtered Only by Action", ReportType.Activity, "Activity", ReportOnData.UploadFiltered },
            new object[] { "DashboardActivityFilteredOnlyByType", "Activity - Filtered Only by Type", ReportType.Activity, "Activity", ReportOnData.UploadFiltered },
            new object[] { "DashboardSecurityAllSecurity", "Security - All Security", ReportType.Security, "Security", ReportOnData.All },
            new object[] { "SurfTime", "Surf Time", ReportType.Activity, "SurfTime", ReportOnData.All },
            new object[] { "WebServicesAccessWebsites", "Web Services Access - Websites", ReportType.Activity, "WebServicesAccessWebsites", ReportOnData.All },
            new object[] { "WebServicesAccessApplications", "Web Services Access - Applications", ReportType.Activity, "WebServicesAccessApplications", ReportOnData.All }
        };

        /// <summary>
        /// Stores the definitions of the offered reports that the store lacks, as the installer
        /// would: this week's traffic, 1000 records, not scheduled, files to the reports folder.
        /// </summary>
        private void AddOfferedReports()
        {
            var stored = Database.Query("SELECT Id FROM Reports", r => r.GetString(0));
            foreach (var offered in OfferedReports.Where(o => !stored.Contains((string)o[0])))
            {
                Directory.CreateDirectory(ReportsFolder);
                var today = DateTime.Today;
                var report = new Report
                {
                    ID = (string)offered[0],
                    SourceID = (string)offered[0],
                    Name = (string)offered[1],
                    Type = (ReportType)offered[2],
                    TemplateID = (string)offered[3],
                    Template = true,
                    Version = "1",
                    RecordSetLimit = 1000,
                    IsSearchReport = (string)offered[3] == "Searches",
                    Filter = new ReportFilter { DateRangeType = ReportDateRangeType.ThisWeek, DateRangeStart = today, DateRangeEnd = today, ReportOn = (ReportOnData)offered[4] },
                    Schedule = new ReportSchedule
                    {
                        ScheduleType = ReportScheduleType.Daily,
                        RunOnceDateTime = today.AddDays(1),
                        RunDailyInterval = 1, RunDailyHour = today.AddHours(9), RunDailyEndsDate = today,
                        RunWeeklyInterval = 1, RunWeeklyRepeatTime = today.AddHours(9), RunWeeklyEndsDate = today,
                        RunMonthlyInterval = 1, RunMonthlyRepeatTime = today.AddHours(9), RunMonthlyEndsDate = today
                    },
                    Distribution = new ReportDistribution { FolderDestinationPDF = ReportsFolder, FolderDestinationXLS = ReportsFolder, FolderDestinationDOC = ReportsFolder }
                };
                UpdateReportData(report);
            }
        }

        private static ReportHistory ReadHistory(System.Data.IDataRecord record)
        {
            return new ReportHistory
            {
                GenerationDate = record.GetDateTime(0),
                ExportType = (ExportType)Enum.Parse(typeof(ExportType), record.GetString(1)),
                StartDate = record.GetDateTime(2),
                EndDate = record.GetDateTime(3),
                Path = record.GetString(4)
            };
        }
    }
}
