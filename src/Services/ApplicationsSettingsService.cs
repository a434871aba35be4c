using System.Collections.Generic;
using LANDETRO.WebMonitor.UI.Services.ApplicationsSettings;
using LANDETRO.WebMonitor.UI.Services.Dal;

namespace LANDETRO.WebMonitor.UI.Services
{
    /// <summary>
    /// The applications the gateway recognizes and their categories.
    /// </summary>
    public class ApplicationsSettingsService
    {
        /// <summary>
        /// One page of the applications by name: count of them from the start-th (0 is the first).
        /// </summary>
        public IEnumerable<ApplicationInfo> GetAllApplications(int start, int count)
        {
            return Database.Query("SELECT a.Name, c.Name FROM Applications a JOIN ApplicationCategories c ON c.Id = a.CategoryId ORDER BY a.Name LIMIT @p0 OFFSET @p1",
                r => new ApplicationInfo { Name = r.GetString(0), Category = r.GetString(1) }, count, start);
        }

        public IEnumerable<string> GetApplicationsCategory()
        {
            return Database.Query("SELECT Name FROM ApplicationCategories ORDER BY Name", r => r.GetString(0));
        }
    }
}
