/*
 * Reads the remote filtering agents from the Agents table for a paged, sorted grid, and counts
 * them. GetAgentsInfo and GetAgentsInfoCount share Where, so a page and the total select the same
 * agents. Each call builds its SQL from fixed fragments and passes the filter's values as numbered
 * parameters collected in one list.
 */
using System;
using System.Collections.Generic;
using LANDETRO.WebMonitor.UI.Services.Dal;
using LANDETRO.WebMonitor.UI.Services.DataProvider;
using LANDETRO.WebMonitor.UI.Services.Models;

namespace LANDETRO.WebMonitor.UI.Services
{
    /// <summary>
    /// The remote filtering agents.
    /// </summary>
    public class AgentsInfoService
    {
        /// <summary>
        /// The filter's page of agents, sorted on its column (IP, version or last request).
        /// </summary>
        public IEnumerable<AgentInfo> GetAgentsInfo(Filter filter)
        {
            // Where and TrafficQuery.Page both add to this list. Where is evaluated first in the
            // concatenation below, so its values take the lower parameter numbers.
            var values = new List<object>();
            string column;
            switch (filter.SortColumn)
            {
                case SortColumn.AgentVersion:
                    // The direction goes into both columns, so a descending sort orders by version
                    // and then by build, as "Version DESC, Build DESC".
                    column = "Version {0}, Build {0}";
                    break;
                case SortColumn.LastRequest:
                    column = "LastRequest {0}";
                    break;
                default:
                    column = "Ip {0}";
                    break;
            }
            // Id comes after the sort column so that agents with equal sort values keep one order
            // from page to page.
            string sql = "SELECT Id, Ip, Build, LastRequest, Version, Outdated FROM Agents WHERE " + Where(filter, values) +
                         " ORDER BY " + string.Format(column, filter.SortOrder == SortOrder.Descending ? "DESC" : "ASC") + ", Id" + TrafficQuery.Page(filter, values);
            return Database.Query(sql, r => new AgentInfo
            {
                ID = r.GetString(0),
                IP = r.IsDBNull(1) ? null : r.GetString(1),
                Build = r.GetInt32(2),
                LastRequest = r.IsDBNull(3) ? (DateTime?)null : r.GetDateTime(3),
                Version = r.GetInt32(4),
                Outdated = r.GetInt32(5) != 0
            }, values.ToArray());
        }

        /// <summary>
        /// The number of agents the filter selects.
        /// </summary>
        public int GetAgentsInfoCount(Filter filter)
        {
            var values = new List<object>();
            // COUNT(*) returns exactly one row, so the first result is the count.
            return Database.Query("SELECT COUNT(*) FROM Agents WHERE " + Where(filter, values), r => r.GetInt32(0), values.ToArray())[0];
        }

        /// <summary>
        /// Agents of the user, matching the search text (in the ID, address or user), seen since
        /// the given time, of the given version.
        /// </summary>
        private static string Where(Filter filter, List<object> values)
        {
            // The always-true start lets every condition below begin with AND. An empty filter
            // then selects all agents.
            string sql = "1 = 1";
            if (!string.IsNullOrEmpty(filter.Username))
            {
                sql += " AND UserName = " + TrafficQuery.Add(values, filter.Username) + " COLLATE NOCASE";
            }
            if (!string.IsNullOrEmpty(filter.Name))
            {
                // The search text is wrapped in % so it matches anywhere; for example, "10.0"
                // finds the Ip 192.168.10.0. The same parameter serves all three LIKE tests.
                string text = TrafficQuery.Add(values, "%" + filter.Name + "%");
                sql += " AND (Id LIKE " + text + " OR Ip LIKE " + text + " OR UserName LIKE " + text + ")";
            }
            if (filter.LastRequest.HasValue)
            {
                sql += " AND LastRequest >= " + TrafficQuery.Add(values, filter.LastRequest.Value);
            }
            if (filter.AgentVersion.HasValue)
            {
                sql += " AND Version = " + TrafficQuery.Add(values, filter.AgentVersion.Value);
            }
            return sql;
        }
    }
}
