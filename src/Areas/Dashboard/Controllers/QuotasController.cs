/*
 * Serves the quota dashboard. Index and the two grid actions store the posted QuotasData through
 * PageDataHelper and return views, and the GetQuota* actions answer Telerik grid Ajax binding
 * requests with one page of rows. Each grid request becomes a Filter through ConvertQuotaFilter
 * and gets paging and sort fields from the GridCommand. That filter is sent to WebBrowsingService
 * twice: once for the page of rows and once for the total used by the pager. ResetQuotaItems
 * clears browsing data for chosen policy and user pairs, or for everything.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using Telerik.Web.Mvc;
using LANDETRO.WebMonitor.UI.Infrastructure;
using ControllerBase = LANDETRO.WebMonitor.UI.Infrastructure.ControllerBase;
using LANDETRO.WebMonitor.UI.Areas.Dashboard.Models;
using LANDETRO.WebMonitor.UI.Models;
using MvcMiniProfiler;
using LANDETRO.WebMonitor.UI.Helpers;
using LANDETRO.WebMonitor.UI.Services.Models;
using AutoMapper;
using ThresholdType = LANDETRO.WebMonitor.UI.Areas.Dashboard.Models.ThresholdType;
using Filter = LANDETRO.WebMonitor.UI.Services.Models.Filter;
using PageType = LANDETRO.WebMonitor.UI.Models.PageType;

namespace LANDETRO.WebMonitor.UI.Areas.Dashboard.Controllers
{
    /// <summary>
    /// Both authorization filters run for every action in this controller.
    /// </summary>
    [ViewDashboardAuthorize]
    [ViewQuotasAuthorize]
    public class QuotasController : Infrastructure.ControllerBase
    {
        //
        // GET: /Dashboard/Quotas/
        public ActionResult Index(JSDateRange jsDateRange, QuotasData data)
        {
            DateTimeHelper.SetDateRange(HttpContext, jsDateRange);

            // The date range is stored first, and the last argument tells UpdatePageData whether
            // the request carried a range type.
            PageDataHelper.UpdatePageData(HttpContext, data, PageType.Quotas, jsDateRange.DateRangeType != null);

            //Prevent Back button to show content previously deleted
            Response.Cache.SetNoStore();
            return View(data);
        }

        public ActionResult QuotasItemsGrid(QuotasData data, int? pageSize)
        {
            PageDataHelper.UpdatePageData(HttpContext, data, PageType.Quotas);

            // This grid keeps its page size under its own session key, separate from the
            // "PageSize" key used by the statistics grid.
            if (pageSize != null)
                Session["QuotasItemsGridPageSize"] = pageSize.Value;

            //Prevent Back button to show content previously deleted
            Response.Cache.SetNoStore();

            return PartialView(data);
        }

        public ActionResult QuotasStatisticsGrid(QuotasData data, int? pageSize)
        {
            PageDataHelper.UpdatePageData(HttpContext, data, PageType.Quotas);

            if (pageSize != null)
                Session["PageSize"] = pageSize.Value;

            //Prevent Back button to show content previously deleted
            Response.Cache.SetNoStore();

            return PartialView(data);
        }

        /// <summary>
        /// With custom binding the grid does no paging or sorting itself, so the action must return
        /// only the requested page plus a Total of all matching rows.
        /// </summary>
        [GridAction(EnableCustomBinding = true)]
        public ActionResult GetQuotaItems(GridCommand command, QuotasData data)
        {
            var pageInfo = new PageInfo
            {
                Page = command.Page,
                PageSize = command.PageSize
            };

            // User descending is used when the grid sends no sort, and only the first sort
            // descriptor is honoured.
            SortColumn columnType = SortColumn.User;
            SortOrder columnSortMethod = SortOrder.Descending;

            if (command.SortDescriptors.Any())
            {
                // A column name not handled by GetQuotaItemsSortColumn throws
                // ArgumentOutOfRangeException and fails the request.
                columnType = GetQuotaItemsSortColumn(command.SortDescriptors[0].Member);
                columnSortMethod = SortingHelper.GetSortOrder(command.SortDescriptors[0].SortDirection);
            }

            // A new filter is built for each request, and paging and sort are set after conversion
            // so ConvertQuotaFilter never sees them.
            Filter filter = ConvertQuotaFilter(data);
            filter.PageInfo = pageInfo;

            filter.SortColumn = columnType;
            filter.SortOrder = columnSortMethod;

            var quotaItems = WebBrowsingService.GetQuotaItems(filter);

            // The unit is MegaByte for bandwidth and Minutes otherwise. QuotaProgressStatus is the
            // share remaining, with the share used capped at 100. For example, Threshold 200 with
            // Current 50 is 25 used, giving 75, and Current 300 is 150, capped to 100, giving 0.
            var gridLines = quotaItems.Select(u => new QuotasGridLine
            {
                User = u.User,
                Threshold = u.Threshold,
                CurrentThreshold = u.CurrentThreshold,
                PolicyName = u.PolicyName,
                PolicyId = u.PolicyId,
                ThresholdType = String.Format("{0} ({1})",
                    ToThresholdType(u.ThresholdType).ToString(),
                    ToThresholdType(u.ThresholdType) == ThresholdType.Bandwidth
                        ? Resources.Resources.MegaByte
                        : Resources.Resources.Minutes),
                QuotaProgressStatus = 100d - ((u.CurrentThreshold * 100d / u.Threshold > 100d) ? 100d : u.CurrentThreshold * 100d / u.Threshold),
                QuotaStatisticsMessage = GetQuotaStatisticsMessage(u.QuotaStatisticsTip)
            });

            // The count uses the same filter, so the pager counts every matching row rather than
            // just this page.
            var model = new GridModel
            {
                Data = gridLines,
                Total = WebBrowsingService.GetQuotaItemsCount(filter)
            };
            return PartialView(model);
        }

        [GridAction(EnableCustomBinding = true)]
        public ActionResult GetQuotaStatistics(GridCommand command, QuotasData data)
        {
            var pageInfo = new PageInfo
            {
                Page = command.Page,
                PageSize = command.PageSize
            };
            // Name descending is the default sort for the statistics grid.
            SortColumn columnType = SortColumn.Name;
            SortOrder columnSortMethod = SortOrder.Descending;

            if (command.SortDescriptors.Any())
            {
                columnType = GetQuotaStatisticsSortColumn(command.SortDescriptors[0].Member);
                columnSortMethod = SortingHelper.GetSortOrder(command.SortDescriptors[0].SortDirection);
            }

            Filter filter = ConvertQuotaFilter(data);
            filter.PageInfo = pageInfo;

            filter.SortColumn = columnType;
            filter.SortOrder = columnSortMethod;

            var quotaItems = WebBrowsingService.GetQuotaFilterItems(filter);

            // Row numbers continue across pages. With PageSize 20 on Page 3 the start is 20 * 2 +
            // 1 = 41, so rows are numbered 41 to 60.
            var startIndex = command.PageSize * (command.Page - 1) + 1;
            // Policies shows Time, or Bandwidth when Time is zero.
            var gridLines = quotaItems.Select((u, i) => new QuotasGridLine
            {
                Id = startIndex + i,
                Name = u.Name,
                Time = u.Time,
                Bandwidth = u.Bandwidth,
                Policies = u.Time == 0 ? u.Bandwidth : u.Time
            });

            var model = new GridModel
            {
                Data = gridLines,
                Total = WebBrowsingService.GetQuotaFilterItemsCount(filter)
            };
            return PartialView(model);
        }

        /// <summary>
        /// When resetAllItems is true, everything is cleared and ids is ignored. Otherwise ids must
        /// be non-null, and each line is reset by its PolicyName and User pair.
        /// </summary>
        public void ResetQuotaItems(IEnumerable<QuotasGridLine> ids, bool resetAllItems)
        {
            if (resetAllItems) 
            {
                WebBrowsingService.ResetAllWebBrowsingData();
                return;
            }

            foreach (var gridLine in ids)
            {
                WebBrowsingService.ResetWebBrowsingData(gridLine.PolicyName, gridLine.User);
            }
        }

        /// <summary>
        /// Maps the posted dashboard state to the service filter. User id, user name and search
        /// text are copied as they are.
        /// </summary>
        private Filter ConvertQuotaFilter(QuotasData data)
        {
            var filter = new Filter
            {
                UserId = data.UserID,
                Username = data.UserName,
                Name = data.SearchText
            };

            // Only the Threshold grid queries quotas, and any other grid type falls back to the
            // Web filter type.
            switch (data.GridType)
            {
                case GridType.Threshold:
                    filter.Type = FilterType.Quotas;
                    break;
                default:
                    filter.Type = FilterType.Web;
                    break;
            }

            // Only Time and Bandwidth set ThresholdTypeId, as the service enum's integer value.
            // Any other value leaves the filter's default in place.
            switch (data.ThresholdType)
            {
                case ThresholdType.Time:
                    filter.ThresholdTypeId = (int)Services.Models.ThresholdType.Time;
                    break;
                case ThresholdType.Bandwidth:
                    {
                        filter.ThresholdTypeId = (int)Services.Models.ThresholdType.Bandwidth;
                        break;
                    }
            }

            return filter;
        }

        /// <summary>
        /// Translates a grid column's member name into the service sort column.
        /// </summary>
        private SortColumn GetQuotaItemsSortColumn(string column)
        {
            switch (column)
            {
                case "User":                    
                    return SortColumn.User;
                case "PolicyName":                    
                    return SortColumn.PolicyName;
                case "ThresholdType":                    
                    return SortColumn.ThresholdType;
                case "Name":
                    return SortColumn.Name;
                case "Threshold":
                    return SortColumn.Threshold;                
                // The progress column sorts by CurrentThreshold, because there is no separate
                // progress column to sort by.
                case "CurrentThreshold":
                case "QuotaProgressStatus":                    
                    return SortColumn.CurrentThreshold;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Same mapping for the statistics grid. Names not listed throw
        /// ArgumentOutOfRangeException.
        /// </summary>
        private SortColumn GetQuotaStatisticsSortColumn(string column)
        {
            switch (column)
            {
                case "Name":
                    return SortColumn.Name;
                case "Time":                    
                    return SortColumn.Time;                
                case "Bandwidth":                    
                    return SortColumn.Bandwidth;
                case "Policies":                    
                    return SortColumn.Bandwidth;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Any service value besides Bandwidth and Time throws. Because the grid lines are a
        /// deferred LINQ query, that happens when the view enumerates the rows.
        /// </summary>
        private ThresholdType ToThresholdType(Services.Models.ThresholdType thresholdType)
        {
            switch (thresholdType)
            {
                case Services.Models.ThresholdType.Bandwidth:
                    return ThresholdType.Bandwidth;
                case Services.Models.ThresholdType.Time:
                    return ThresholdType.Time;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Builds a pipe-separated tip: a header, then "label: value" sections for limit period,
        /// categories, excluded sites, enabled flag and priority. Enabled shows the boolean's own
        /// text. Priority shows Order only for an active quota, and the None resource otherwise.
        /// </summary>
        private String GetQuotaStatisticsMessage(Services.Models.QuotaStatiscticsMessage quotaMessage)
        {
            var message = String.Format("{0}|{1}: {2}|{3}: {4}|{5}: {6}|{7}: {8}|{9}: {10}", Resources.Resources.WebQuotaStatistics,
                                                                                            Resources.Resources.LimitedPer, quotaMessage.LimitPer,
                                                                                            Resources.Resources.LimitedCategories, ListToString(quotaMessage.LimitedCategories),
                                                                                            Resources.Resources.ExcludedSites, ListToString(quotaMessage.ExcludedWebsites),
                                                                                            Resources.Resources.Enabled, (quotaMessage.isActive),
                                                                                            Resources.Resources.Priority, (quotaMessage.isActive) ? quotaMessage.Order.ToString() : Resources.Resources.None);

            return message;
        }

        private String ListToString(IEnumerable<string> list)
        {
            // Joins the items with bare commas, so ["a", "b"] gives "a,b". An empty list gives the
            // None resource instead of an empty string.
            return (list.Count() != 0) ? list.Aggregate((c, n) => c + "," + n) : Resources.Resources.None;
        }
    }
}
