using System.Collections.Generic;
using System.Linq;
using LANDETRO.WebMonitor.UI.Common.Extensions;
using LANDETRO.WebMonitor.UI.Services.Models;

namespace LANDETRO.WebMonitor.UI.Services.DataProvider
{
    /// <summary>
    /// Pieces of SQL that the dashboard queries over the logged traffic share; each value becomes
    /// a parameter.
    /// </summary>
    internal static class TrafficQuery
    {
        /// <summary>
        /// The condition on the rows (of the table named by alias) inside the filter's period and
        /// of the users the viewer may see (none given: every user).
        /// </summary>
        public static string Where(Filter filter, List<object> values, string alias)
        {
            string sql = alias + ".Time >= " + Add(values, filter.DateRange.StartDate) + " AND " + alias + ".Time <= " + Add(values, filter.DateRange.EndDate);
            if (!filter.ViewDataForUsers.IsNullOrEmpty())
            {
                sql += " AND " + alias + ".UserId IN (" + string.Join(", ", filter.ViewDataForUsers.Select(id => Add(values, id))) + ")";
            }
            return sql;
        }

        /// <summary>
        /// LIMIT and OFFSET of the filter's page; nothing when every row is wanted.
        /// </summary>
        public static string Page(Filter filter, List<object> values)
        {
            if (filter.PageInfo == null || filter.PageInfo.PageSize <= 0)
            {
                return string.Empty;
            }
            return " LIMIT " + Add(values, filter.PageInfo.PageSize) + " OFFSET " + Add(values, (filter.PageInfo.Page - 1) * filter.PageInfo.PageSize);
        }

        /// <summary>
        /// Adds a value and returns its parameter name.
        /// </summary>
        public static string Add(List<object> values, object value)
        {
            values.Add(value);
            return "@p" + (values.Count - 1);
        }
    }
}
