/*
 * Converts sort directions in both directions between the framework's ListSortDirection and the
 * app's SortOrder. The mapping is not symmetric: SortOrder.NoSort, or any unmatched SortOrder,
 * comes back as Descending, so a NoSort value does not survive a round trip.
 */
using LANDETRO.WebMonitor.UI.Services.Models;

namespace LANDETRO.WebMonitor.UI.Helpers
{
    /// <summary>
    /// Sorting Helper
    /// </summary>
    public static class SortingHelper
    {
        #region Methods / Functions / Routines

        /// <summary>
        /// Get Sort Order
        /// </summary>
        /// <param name="listSortDirection"></param>
        /// <returns></returns>
        public static SortOrder GetSortOrder(this System.ComponentModel.ListSortDirection listSortDirection)
        {
            // The switch below always overwrites this starting value.
            var sortOrder = SortOrder.Descending;

            switch (listSortDirection)
            {
                case System.ComponentModel.ListSortDirection.Ascending:
                    sortOrder = SortOrder.Ascending;
                    break;
                case System.ComponentModel.ListSortDirection.Descending:
                    sortOrder = SortOrder.Descending;
                    break;
                // Only a value outside the two defined members, such as an integer cast to the
                // enum, lands here and gives NoSort.
                default:
                    sortOrder = SortOrder.NoSort;
                    break;
            }

            return sortOrder;
        }

        /// <summary>
        /// Get Sort Order
        /// </summary>
        /// <param name="sortOrder"></param>
        /// <returns></returns>
        public static System.ComponentModel.ListSortDirection GetSortOrder(SortOrder sortOrder)
        {
            var listSortDirection = System.ComponentModel.ListSortDirection.Descending; //Set Default value to Descending in case its not 1, we will be returning Descending

            // NoSort has no case and keeps the Descending default.
            switch (sortOrder)
            {
                case SortOrder.Ascending:
                    listSortDirection = System.ComponentModel.ListSortDirection.Ascending;
                    break;
                case SortOrder.Descending:
                    listSortDirection = System.ComponentModel.ListSortDirection.Descending;
                    break;
            }

            return listSortDirection;
        }

        #endregion
    }
}
