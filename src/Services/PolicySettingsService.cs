using System;
using System.Collections.Generic;
using System.Linq;
using LANDETRO.WebMonitor.UI.Services.Dal;
using LANDETRO.WebMonitor.UI.Services.Models;

namespace LANDETRO.WebMonitor.UI.Services
{
    /// <summary>
    /// The filtering policies and the website categories they use.
    /// </summary>
    public class PolicySettingsService
    {
        /// <summary>
        /// Names of every policy but the given one.
        /// </summary>
        public IEnumerable<string> GetOtherPolicyNames(Guid policyId)
        {
            return Database.Query("SELECT Name FROM Policies WHERE Id <> @p0", r => r.GetString(0), policyId.ToString());
        }

        /// <summary>
        /// The website categories, grouped.
        /// </summary>
        public IEnumerable<CategoryType> GetWebsiteContentCategories()
        {
            var categories = Database.Query("SELECT Id, Name, GroupId FROM Categories ORDER BY Name",
                r => new { Category = new CategorySubType { ID = r.GetInt32(0), Name = r.GetString(1) }, GroupId = r.GetInt32(2) });
            return Database.Query("SELECT Id, Name FROM CategoryGroups ORDER BY Name",
                r => new CategoryType { ID = r.GetInt32(0), Name = r.GetString(1) })
                .Select(g =>
                {
                    g.Subtypes = categories.Where(c => c.GroupId == g.ID).Select(c => c.Category).ToList();
                    return g;
                }).ToList();
        }

        /// <summary>
        /// The website categories, grouped (the category tree of the alert and quota pages).
        /// </summary>
        public IEnumerable<CategoryType> GetCategoryTypes()
        {
            return GetWebsiteContentCategories();
        }

        /// <summary>
        /// The file types the gateway recognises, grouped.
        /// </summary>
        public IEnumerable<FileTypeCategory> GetFileTypeCategories()
        {
            var fileTypes = Database.Query("SELECT Id, Name, Description, ContentType, CategoryId FROM FileTypes ORDER BY Name",
                r => new { FileType = new FileType { ID = r.GetInt32(0), Name = r.GetString(1), Description = r.IsDBNull(2) ? null : r.GetString(2), ContentType = r.GetString(3) }, CategoryId = r.GetInt32(4) });
            return Database.Query("SELECT Id, Name FROM FileTypeCategories ORDER BY Name",
                r => new FileTypeCategory { ID = r.GetInt32(0), Name = r.GetString(1) })
                .Select(c =>
                {
                    c.FileTypes = fileTypes.Where(f => f.CategoryId == c.ID).Select(f => f.FileType).ToList();
                    return c;
                }).ToList();
        }

        /// <summary>
        /// The always-blocked users, addresses and sites.
        /// </summary>
        public BlacklistPolicy GetBlacklistPolicy()
        {
            var policy = SettingsStore.Get<BlacklistPolicy>("BlacklistPolicy");
            policy.Users = policy.Users ?? Enumerable.Empty<PolicyUser>();
            policy.Sites = policy.Sites ?? Enumerable.Empty<string>();
            return policy;
        }

        /// <summary>
        /// Replaces the always-blocked list.
        /// </summary>
        public void SetBlacklistPolicy(BlacklistPolicy policy)
        {
            SettingsStore.Set("BlacklistPolicy", policy);
        }
    }
}
