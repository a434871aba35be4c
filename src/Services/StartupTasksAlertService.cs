using System.Collections.Generic;
using System.Data;
using LANDETRO.WebMonitor.UI.Services.Dal;
using LANDETRO.WebMonitor.UI.Services.Models;

namespace LANDETRO.WebMonitor.UI.Services
{
    /// <summary>
    /// Tasks the administrator is reminded of after setup.
    /// </summary>
    public class StartupTasksAlertService
    {
        /// <summary>
        /// The tasks not dismissed, by priority; a name or message that is a resource key is
        /// given in the resource's text.
        /// </summary>
        public IEnumerable<TaskAlert> GetStartUpTasksAlertList()
        {
            return Database.Query("SELECT Id, Priority, Name, Message, Url FROM StartupTasks WHERE Dismissed = 0 ORDER BY Priority, Id",
                r => new TaskAlert
                {
                    Id = r.GetString(0),
                    Priority = r.GetInt32(1),
                    Name = Text(r, 2),
                    Message = Text(r, 3),
                    Url = r.IsDBNull(4) ? null : r.GetString(4)
                });
        }

        /// <summary>
        /// Dismisses the task for good.
        /// </summary>
        public void DismissStartUpTaskAlert(string id)
        {
            Database.Execute("UPDATE StartupTasks SET Dismissed = 1 WHERE Id = @p0", id);
        }

        private static string Text(IDataRecord record, int column)
        {
            if (record.IsDBNull(column))
            {
                return null;
            }
            string text = record.GetString(column);
            return Resources.Resources.ResourceManager.GetString(text) ?? text;
        }
    }
}
