using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using LANDETRO.WebMonitor.UI.Services.Dal;
using LANDETRO.WebMonitor.UI.Services.Models;
using LANDETRO.WebMonitor.UI.Services.NotificationCenter;

namespace LANDETRO.WebMonitor.UI.Services
{
    /// <summary>
    /// The notifications the gateway raised (table Notifications), and the administrator's
    /// decisions on them: an approved temporary-access request becomes a temporary allowance
    /// (table TemporaryWhitelist) until the chosen time.
    /// </summary>
    public class NotificationCenterService
    {
        // Times are kept as ISO 8601 text, so that they compare in order.
        private const string TimeFormat = "yyyy-MM-ddTHH:mm:ss";
        private const string SelectNotifications = "SELECT Id, DateTime, Type, Message, Details, IsApproved FROM Notifications";

        /// <summary>
        /// How many notifications match the filter's search text, types and period.
        /// </summary>
        public int GetNotificationCount(NotificationCenterFilter filter)
        {
            var values = new List<object>();
            string sql = "SELECT COUNT(*) FROM Notifications" + Where(filter, values);
            return Database.Query(sql, r => Convert.ToInt32(r[0]), values.ToArray()).Single();
        }

        /// <summary>
        /// The page of matching notifications, in the filter's order.
        /// </summary>
        public IEnumerable<Notification> GetNotifications(NotificationCenterFilter filter)
        {
            var values = new List<object>();
            string sql = SelectNotifications + Where(filter, values);
            if (filter.SortOrder != SortOrder.NoSort)
            {
                string direction = filter.SortOrder == SortOrder.Ascending ? " ASC" : " DESC";
                sql += " ORDER BY " + filter.SortColumn + direction + ", Id" + direction;
            }
            if (filter.PageInfo != null)
            {
                sql += " LIMIT @p" + values.Count + " OFFSET @p" + (values.Count + 1);
                values.Add(filter.PageInfo.PageSize);
                values.Add((filter.PageInfo.Page - 1) * filter.PageInfo.PageSize);
            }
            return Database.Query(sql, Read, values.ToArray());
        }

        /// <summary>
        /// The notifications of the given ids that still exist, in the order of the ids.
        /// </summary>
        public IEnumerable<Notification> GetNotificationsByID(IEnumerable<long> ids)
        {
            return (ids ?? Enumerable.Empty<long>())
                .SelectMany(id => Database.Query(SelectNotifications + " WHERE Id = @p0", Read, id))
                .ToList();
        }

        /// <summary>
        /// Grants each pending access request until ExpiresAt: its user (account or address)
        /// may reach its site until then. Returns the (id, user) of the requests whose user is
        /// neither a known account nor an address, or null when there is none.
        /// </summary>
        public IEnumerable<Tuple<long, string>> ApproveTemporaryAccessRequest(NotificationsCenterData data)
        {
            var invalid = new List<Tuple<long, string>>();
            var networkService = new NetworkService();
            foreach (var alert in data.AccessApprovalAlerts)
            {
                var request = Database.Query(
                    "SELECT UserName, Site FROM Notifications WHERE Id = @p0 AND Type = @p1 AND IsApproved = 0",
                    r => Tuple.Create(r[0] as string, r[1] as string),
                    alert.AlertID, NotificationType.TemporaryAllowRequest.ToString()).FirstOrDefault();
                if (request == null)
                {
                    continue;
                }

                string userType;
                IPAddress address;
                if (IPAddress.TryParse(request.Item1 ?? string.Empty, out address))
                {
                    userType = address.AddressFamily == AddressFamily.InterNetworkV6 ? "Ip6" : "Ip4";
                }
                else if (!string.IsNullOrEmpty(request.Item1) && networkService.ValidateUser(request.Item1))
                {
                    userType = "Username";
                }
                else
                {
                    invalid.Add(Tuple.Create(alert.AlertID, request.Item1));
                    continue;
                }

                Database.Execute("INSERT INTO TemporaryWhitelist (UserType, UserValue, Site, EndTime) VALUES (@p0, @p1, @p2, @p3)",
                    userType, request.Item1, request.Item2, data.ExpiresAt.ToString(TimeFormat, CultureInfo.InvariantCulture));
                Database.Execute("UPDATE Notifications SET IsApproved = 1 WHERE Id = @p0", alert.AlertID);
            }
            return invalid.Count > 0 ? invalid : null;
        }

        /// <summary>
        /// Denies the given requests and removes the given notifications, of whatever type.
        /// </summary>
        public void DenyTemporaryAccessRequest(NotificationsCenterData data)
        {
            foreach (var alert in data.AccessApprovalAlerts)
            {
                Database.Execute("DELETE FROM Notifications WHERE Id = @p0", alert.AlertID);
            }
        }

        private static string Where(NotificationCenterFilter filter, List<object> values)
        {
            var conditions = new List<string>();
            if (!string.IsNullOrEmpty(filter.Name))
            {
                conditions.Add("Message LIKE '%' || @p" + values.Count + " || '%'");
                values.Add(filter.Name);
            }
            if (filter.Types != null)
            {
                var names = new List<string>();
                foreach (var type in filter.Types)
                {
                    names.Add("@p" + values.Count);
                    values.Add(type.ToString());
                }
                conditions.Add("Type IN (" + string.Join(", ", names.ToArray()) + ")");
            }
            if (filter.DateRange != null)
            {
                conditions.Add("DateTime BETWEEN @p" + values.Count + " AND @p" + (values.Count + 1));
                values.Add(filter.DateRange.StartDate.ToString(TimeFormat, CultureInfo.InvariantCulture));
                values.Add(filter.DateRange.EndDate.ToString(TimeFormat, CultureInfo.InvariantCulture));
            }
            return conditions.Count > 0 ? " WHERE " + string.Join(" AND ", conditions.ToArray()) : string.Empty;
        }

        private static Notification Read(IDataRecord record)
        {
            return new Notification
            {
                Id = record.GetInt64(0),
                DateTime = DateTime.Parse(record.GetString(1), CultureInfo.InvariantCulture),
                Type = (NotificationType)Enum.Parse(typeof(NotificationType), record.GetString(2)),
                Message = record[3] as string,
                Details = record[4] as string,
                IsApproved = Convert.ToBoolean(record[5])
            };
        }

        /// <summary>
        /// How many notifications there are.
        /// </summary>
        public int GetAllNotificationsCount()
        {
            return GetNotificationCount(new NotificationCenterFilter());
        }

        /// <summary>
        /// The first notifications in the column's descending order (newest first by DateTime).
        /// </summary>
        public IEnumerable<Notification> GetTopNotifications(int count, SortColumn sortColumn)
        {
            return GetNotifications(new NotificationCenterFilter { SortColumn = sortColumn, SortOrder = SortOrder.Descending, PageInfo = new PageInfo { Page = 1, PageSize = count } });
        }
    }
}
