using System.Collections.Generic;
using LANDETRO.WebMonitor.UI.Services.Dal;

namespace LANDETRO.WebMonitor.UI.Services
{
    /// <summary>
    /// The alerts the gateway raises.
    /// </summary>
    public class AlertingSettingsService
    {
        /// <summary>
        /// Names of every alert but the given one.
        /// </summary>
        public IEnumerable<string> GetOtherAlertNames(int alertId)
        {
            return Database.Query("SELECT Name FROM Alerts WHERE Id <> @p0", r => r.GetString(0), alertId);
        }
    }
}
