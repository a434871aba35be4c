/*
 * Reads the file types the scanning engine recognizes from tables FileTypes and FileTypeCategories
 * and nests them by category, and reads, adds, changes and deletes the administrator's custom
 * types in CustomFileTypes. Each method runs its own Database.Query or Database.Execute with
 * positional @p parameters and keeps no state between calls.
 */
using System.Collections.Generic;
using System.Linq;
using LANDETRO.WebMonitor.UI.Services.Dal;
using LANDETRO.WebMonitor.UI.Services.FileTypeSettings;
using LANDETRO.WebMonitor.UI.Services.Models;
using FileType = LANDETRO.WebMonitor.UI.Services.FileTypeSettings.FileType;
using FileTypeCategory = LANDETRO.WebMonitor.UI.Services.FileTypeSettings.FileTypeCategory;

namespace LANDETRO.WebMonitor.UI.Services
{
    /// <summary>
    /// The file types the policies can match: those the scanning engine recognizes and the
    /// content types the administrator added.
    /// </summary>
    public class FileTypeSettingsService
    {
        /// <summary>
        /// Every recognized file type, grouped by category, by name.
        /// </summary>
        public FileTypeCategoryList GetScanningFileCategories()
        {
            // The types are read before the categories so that each category row can pick its own
            // by CategoryId; a type whose CategoryId matches no category is listed under none.
            var types = Database.Query("SELECT Name, CategoryId FROM FileTypes ORDER BY Name",
                r => new { Type = new FileType { Name = r.GetString(0) }, CategoryId = r.GetInt32(1) });
            // Categories come ordered by name, and each category's types keep the by-name order of
            // the first query.
            return new FileTypeCategoryList
            {
                CategoriesList = Database.Query("SELECT Id, Name FROM FileTypeCategories ORDER BY Name", r => new FileTypeCategory
                {
                    Name = r.GetString(1),
                    FileTypes = types.Where(t => t.CategoryId == r.GetInt32(0)).Select(t => t.Type).ToList()
                })
            };
        }

        public IEnumerable<CustomFileType> GetCustomFileTypes()
        {
            // Name and Description may be NULL in the table and then come back as null.
            return Database.Query("SELECT Id, Name, MimeTypeReported, Description FROM CustomFileTypes ORDER BY Id", r => new CustomFileType
            {
                ID = r.GetInt32(0),
                Name = r.IsDBNull(1) ? null : r.GetString(1),
                MimeTypeReported = r.GetString(2),
                Description = r.IsDBNull(3) ? null : r.GetString(3)
            });
        }

        /// <summary>
        /// Adds the type when its ID is 0, else changes the stored one of that ID.
        /// </summary>
        public void AddOrUpdateCustomFileType(CustomFileType type)
        {
            // ID 0 marks a type not stored yet; the insert names no Id column, so the new row's Id
            // comes from the table.
            if (type.ID == 0)
            {
                Database.Execute("INSERT INTO CustomFileTypes (Name, MimeTypeReported, Description) VALUES (@p0, @p1, @p2)", type.Name, type.MimeTypeReported, type.Description);
            }
            else
            {
                // The values fill @p0 to @p3 in the order given; an ID that matches no row changes
                // nothing.
                Database.Execute("UPDATE CustomFileTypes SET Name = @p0, MimeTypeReported = @p1, Description = @p2 WHERE Id = @p3", type.Name, type.MimeTypeReported, type.Description, type.ID);
            }
        }

        public void DeleteCustomFileType(int id)
        {
            // An id that matches no row deletes nothing.
            Database.Execute("DELETE FROM CustomFileTypes WHERE Id = @p0", id);
        }
    }
}
