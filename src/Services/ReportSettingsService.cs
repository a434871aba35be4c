using System.Collections.Generic;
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
            var xml = Database.Query("SELECT Data FROM Reports WHERE Id = @p0", r => r.GetString(0), reportId).FirstOrDefault();
            if (xml == null)
            {
                return null;
            }
            return SettingsStore.FromXml<Report>(xml);
        }

        /// <summary>
        /// Stores the changed definition of a report.
        /// </summary>
        public void UpdateReportData(Report report)
        {
            Database.Execute("UPDATE Reports SET Name = @p0, Data = @p1 WHERE Id = @p2", report.Name, SettingsStore.ToXml(report), report.ID);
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
    }
}
