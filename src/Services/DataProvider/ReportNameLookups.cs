using System.Linq;
using LANDETRO.WebMonitor.UI.Services.Dal;

namespace LANDETRO.WebMonitor.UI.Services.DataProvider
{
    /// <summary>
    /// Names of the logged policies, categories, domains, users, search terms and engines by id,
    /// as the report form prefilled from a dashboard selection asks the dashboard's providers;
    /// null for an unknown id. (The providers' own members of these names, where they have them,
    /// take precedence over these.)
    /// </summary>
    public static class ReportNameLookups
    {
        public static string GetPolicyName(this DashboardActivityPageDataProvider provider, long id)
        {
            return Name("LoggedPolicies", id);
        }

        public static string GetCategoryName(this DashboardActivityPageDataProvider provider, long id)
        {
            return Name("Categories", id);
        }

        public static string GetDomainName(this DashboardActivityPageDataProvider provider, long id)
        {
            return Name("Domains", id);
        }

        public static string GetUserName(this DashboardActivityPageDataProvider provider, long id)
        {
            return Name("Users", id);
        }

        public static string GetSearchTermName(this DashboardSearchTermsDataProvider provider, long id)
        {
            return Name("SearchTerms", id);
        }

        public static string GetSearchEngineName(this DashboardSearchTermsDataProvider provider, long id)
        {
            return Name("SearchEngines", id);
        }

        private static string Name(string table, long id)
        {
            return Database.Query("SELECT Name FROM " + table + " WHERE Id = @p0", r => r.GetString(0), id).FirstOrDefault();
        }
    }
}
