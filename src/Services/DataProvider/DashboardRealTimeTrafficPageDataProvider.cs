/*
 * Reads the LiveConnections table for the real-time page, and deletes rows from it to end
 * connections. GetConnections builds one SQL string step by step. Each filter value goes into a
 * shared parameter list through TrafficQuery.Add, in the order its placeholder appears in the
 * text.
 */
using System;
using System.Collections.Generic;
using LANDETRO.WebMonitor.UI.Services.Dal;
using LANDETRO.WebMonitor.UI.Services.Models;

namespace LANDETRO.WebMonitor.UI.Services.DataProvider
{
    /// <summary>
    /// Data of the dashboard's real-time traffic page: the connections the gateway holds now
    /// (table LiveConnections).
    /// </summary>
    public class DashboardRealTimeTrafficPageDataProvider
    {
        /// <summary>
        /// The open connections and those closed within the window, oldest first, of the
        /// filter's category, domain, site and user (its name, or the "user(ip)" form).
        /// </summary>
        public IEnumerable<ConnectionData> GetConnections(RealTimeFilter filter, TimeSpan window)
        {
            var values = new List<object>();
            // Gives the user's name followed by the IP in parentheses, or the IP alone when no
            // user is joined. A missing IP becomes an empty string in both forms.
            const string ipUser = "CASE WHEN u.Name IS NULL THEN COALESCE(c.Ip, '') ELSE u.Name || '(' || COALESCE(c.Ip, '') || ')' END";
            // The LEFT JOINs keep connections with no user, site, domain or category, and COALESCE
            // turns those names into empty strings. c.EndTime IS NULL yields 1 for an open
            // connection. A closed connection stays listed while its EndTime is no earlier than
            // now minus window.
            string sql = "SELECT c.Id, c.KillPass, c.EndTime IS NULL, COALESCE(g.Name, ''), COALESCE(d.Name, ''), COALESCE(s.Name, ''), COALESCE(u.Name, ''), " + ipUser +
                         ", c.Ip, c.Url, c.BytesDown, c.BytesUp, c.Status FROM LiveConnections c LEFT JOIN Users u ON u.Id = c.UserId LEFT JOIN Sites s ON s.Id = c.SiteId" +
                         " LEFT JOIN Domains d ON d.Id = c.DomainId LEFT JOIN Categories g ON g.Id = c.CategoryId" +
                         " WHERE (c.EndTime IS NULL OR c.EndTime >= " + TrafficQuery.Add(values, DateTime.Now - window) + ")";
            // Each filter applies only when its text is non-empty. A name comparison then drops
            // rows whose join found nothing.
            if (!string.IsNullOrEmpty(filter.Category))
            {
                sql += " AND g.Name = " + TrafficQuery.Add(values, filter.Category);
            }
            if (!string.IsNullOrEmpty(filter.Domain))
            {
                sql += " AND d.Name = " + TrafficQuery.Add(values, filter.Domain);
            }
            if (!string.IsNullOrEmpty(filter.Site))
            {
                sql += " AND s.Name = " + TrafficQuery.Add(values, filter.Site);
            }
            if (!string.IsNullOrEmpty(filter.User))
            {
                // One parameter is added and its placeholder is used twice, so a user matches
                // either by bare name or by the exact name(ip) or ip text.
                string user = TrafficQuery.Add(values, filter.User);
                sql += " AND (u.Name = " + user + " OR " + ipUser + " = " + user + ")";
            }
            // Ties in StartTime are ordered by Id, so the list keeps a fixed order between
            // refreshes.
            return Database.Query(sql + " ORDER BY c.StartTime, c.Id", r => new ConnectionData
            {
                KillID = (uint)r.GetInt64(0),
                KillPass = (uint)r.GetInt64(1),
                IsActive = r.GetInt64(2) != 0,
                Category = r.GetString(3),
                Domain = r.GetString(4),
                Site = r.GetString(5),
                User = r.GetString(6),
                IPUser = r.GetString(7),
                IP = r.IsDBNull(8) ? null : r.GetString(8),
                URL = r.IsDBNull(9) ? null : r.GetString(9),
                BytesReceived = (ulong)r.GetInt64(10),
                BytesSent = (ulong)r.GetInt64(11),
                Status = r.IsDBNull(12) ? null : r.GetString(12)
            }, values.ToArray());
        }

        /// <summary>
        /// Ends the connections whose id and kill password match: the gateway drops them.
        /// </summary>
        public void TerminateConnections(IEnumerable<RealTimeConnection> connections)
        {
            foreach (var connection in connections)
            {
                // A row is deleted only when both Id and KillPass match; a wrong pass deletes
                // nothing and raises no error here. Each connection runs its own statement.
                Database.Execute("DELETE FROM LiveConnections WHERE Id = @p0 AND KillPass = @p1", (long)connection.ID, (long)connection.KillPass);
            }
        }
    }
}
