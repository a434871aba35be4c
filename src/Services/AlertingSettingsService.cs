/*
 * Keeps the gateway's alerts in the Alerts table, one row per alert. Each row holds the name, the
 * type, the active flag and the rest of the alert's settings as XML in Data. The typed Get and
 * Update methods for bandwidth, monitoring and security alerts all go through GetAlert and
 * UpdateAlert. The only difference between them is the type name stored with a new row.
 */
using System.Collections.Generic;
using System.Linq;
using LANDETRO.WebMonitor.UI.Services.Dal;
using LANDETRO.WebMonitor.UI.Services.Models;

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

        /// <summary>
        /// The alerts of one kind: id, name and whether it is active.
        /// </summary>
        public IEnumerable<Alert> GetAlerts(AlertType type)
        {
            // Type is stored as the enum's name, the same form UpdateAlert writes on insert.
            return Database.Query("SELECT Id, Name, Active FROM Alerts WHERE Type = @p0 ORDER BY Id",
                                  r => new Alert { Id = r.GetInt32(0), Name = r.GetString(1), Active = r.GetInt32(2) != 0 },
                                  type.ToString());
        }

        public void SetAlertState(int alertId, bool enabled)
        {
            // Active is stored as 1 or 0. An unknown Id changes no row and raises no error.
            Database.Execute("UPDATE Alerts SET Active = @p1 WHERE Id = @p0", alertId, enabled ? 1 : 0);
        }

        public void RemoveAlert(int alertId)
        {
            Database.Execute("DELETE FROM Alerts WHERE Id = @p0", alertId);
        }

        public BandwidthAlert GetBandwidthAlert(int alertId)
        {
            return GetAlert<BandwidthAlert>(alertId);
        }

        /// <summary>
        /// Stores the alert; Id -1 adds it.
        /// </summary>
        public void UpdateBandwidthAlert(BandwidthAlert alert)
        {
            UpdateAlert(AlertType.Bandwidth, alert);
        }

        public MonitoringAlert GetMonitoringAlert(int alertId)
        {
            return GetAlert<MonitoringAlert>(alertId);
        }

        /// <summary>
        /// Stores the alert; Id -1 adds it.
        /// </summary>
        public void UpdateMonitoringAlert(MonitoringAlert alert)
        {
            UpdateAlert(AlertType.Monitoring, alert);
        }

        public SecurityAlert GetSecurityAlert(int alertId)
        {
            return GetAlert<SecurityAlert>(alertId);
        }

        /// <summary>
        /// Stores the alert; Id -1 adds it.
        /// </summary>
        public void UpdateSecurityAlert(SecurityAlert alert)
        {
            UpdateAlert(AlertType.Security, alert);
        }

        private static T GetAlert<T>(int alertId) where T : Alert
        {
            // Single throws when no alert has this Id.
            return Database.Query("SELECT Id, Name, Active, Data FROM Alerts WHERE Id = @p0", r =>
            {
                // The Id, Name and Active columns are set after the XML is read, so they override
                // any values the XML holds.
                var alert = SettingsStore.FromXml<T>(r.GetString(3));
                alert.Id = r.GetInt32(0);
                alert.Name = r.GetString(1);
                alert.Active = r.GetInt32(2) != 0;
                return alert;
            }, alertId).Single();
        }

        private static void UpdateAlert<T>(AlertType type, T alert) where T : Alert
        {
            // Id -1 marks a new alert. The insert names no Id column and does not change alert.Id,
            // so the caller's object still reads -1 afterwards.
            if (alert.Id == -1)
            {
                Database.Execute("INSERT INTO Alerts (Name, Data, Type, Active) VALUES (@p0, @p1, @p2, @p3)",
                                 alert.Name, SettingsStore.ToXml(alert), type.ToString(), alert.Active ? 1 : 0);
            }
            else
            {
                // @p0 is the Id, so the values start with it. Only Name, Data and Active are
                // written; Type keeps the value it was inserted with.
                Database.Execute("UPDATE Alerts SET Name = @p1, Data = @p2, Active = @p3 WHERE Id = @p0",
                                 alert.Id, alert.Name, SettingsStore.ToXml(alert), alert.Active ? 1 : 0);
            }
        }
    }
}
