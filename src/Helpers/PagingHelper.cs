using System;
using LANDETRO.WebMonitor.UI.Services.Models;

namespace LANDETRO.WebMonitor.UI.Helpers
{
    /// <summary>
    /// Paging Helper
    /// </summary>
    public static class PagingHelper
    {
        #region Methods / Functions / Routines

        /// <summary>
        /// On page 1, when one page can hold all statistics, their number is returned without a
        /// count query; otherwise counter runs.
        /// </summary>
        public static int GetItemsCount(PageInfo pageInfo, int statisticsCount, Func<int> counter)
        {
            int itemsCount = 0;
            if (pageInfo.Page == 1 && pageInfo.PageSize > statisticsCount)
            {
                itemsCount = statisticsCount;
            }
            else
            {
                itemsCount = counter.Invoke();

            }
            return itemsCount;
        }
        #endregion
    }
}
