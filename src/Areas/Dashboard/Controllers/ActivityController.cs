/*
 * Serves the activity section of an ASP.NET MVC dashboard: the page shell, summary panels with
 * chart series, breakdown grids with pie-chart data, and Telerik grids that page and sort through
 * custom binding. Most actions follow the same path. They update page data and turn the posted
 * ActivityData into a services Filter with ConvertActivityFilter. They then add the date range
 * read back through DateTimeHelper.GetDateRange, plus paging, sort or time scale, query
 * ActivityDataProvider or SearchTermsDataProvider, and shape the rows into view models.
 * ActivityType and GridType choose the partial view, the provider call and the row shape, and the
 * Get...SortColumn helpers translate Telerik sort member names into service sort columns. Index
 * stores the client's date range with SetDateRange, page sizes go to session under PageSize, and
 * extra view data travels in ViewBag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using Telerik.Web.Mvc;

using LANDETRO.WebMonitor.UI.Areas.Dashboard.Models;
using LANDETRO.WebMonitor.UI.Helpers;
using LANDETRO.WebMonitor.UI.Infrastructure;
using LANDETRO.WebMonitor.UI.Models;
using LANDETRO.WebMonitor.UI.Services.DataProvider;
using LANDETRO.WebMonitor.UI.Services.Models;
using LANDETRO.WebMonitor.UI.Common;
using LANDETRO.WebMonitor.UI.Services.Dal;
using Filter = LANDETRO.WebMonitor.UI.Services.Models.Filter;
using PageType = LANDETRO.WebMonitor.UI.Models.PageType;
using PolicyType = LANDETRO.WebMonitor.UI.Areas.Dashboard.Models.PolicyType;
using TimeScale = LANDETRO.WebMonitor.UI.Services.Models.TimeScale;

namespace LANDETRO.WebMonitor.UI.Areas.Dashboard.Controllers
{
    [ViewDashboardAuthorize]
    public class ActivityController : DashboardControllerBase
    {
        /// <summary>
        /// Renders the full activity page. It stores the bound date range through
        /// DateTimeHelper.SetDateRange, which the other actions read back with GetDateRange instead
        /// of taking a range parameter. It also puts display names for the selected entities into
        /// ViewBag.
        /// </summary>
        public ActionResult Index(JSDateRange jsDateRange, ActivityData data)
        {
            DateTimeHelper.SetDateRange(HttpContext, jsDateRange);
            // The final argument is true only when the bound JSDateRange carries a DateRangeType.
            PageDataHelper.UpdatePageData(HttpContext, data, PageType.Activity, jsDateRange.DateRangeType != null);
            // An ID of zero means no entity of that kind is selected, so a name is looked up only
            // for non-zero IDs and the ViewBag entry is otherwise left unset. Example: PolicyID 0
            // and UserID 42 set only ViewBag.UserName.
            if (data.PolicyID != default(int))
            {
                ViewBag.PolicyName = ActivityDataProvider.GetPolicyName(data.PolicyID);
            }
            if (data.CategoryID != default(int))
            {
                // Category, domain, site and user IDs are widened to long for these lookups;
                // policy, search term and search engine IDs are passed as they are.
                ViewBag.CategoryName = ActivityDataProvider.GetCategoryName((long)data.CategoryID);
            }
            if (data.DomainID != default(int))
            {
                ViewBag.DomainName = ActivityDataProvider.GetDomainName((long)data.DomainID);
            }
            if (data.SiteID != default(int))
            {
                ViewBag.SiteName = ActivityDataProvider.GetSiteName((long)data.SiteID);
            }
            if (data.UserID != default(int))
            {
                ViewBag.UserName = ActivityDataProvider.GetUserName((long)data.UserID);
            }
            if (data.SearchTermID != default(int))
            {
                ViewBag.SearchTermName = SearchTermsDataProvider.GetSearchTermName(data.SearchTermID);
            }
            if (data.SearchEngineID != default(int))
            {
                ViewBag.SearchEngineName = SearchTermsDataProvider.GetSearchEngineName(data.SearchEngineID);
            }
            
            // SetNoStore sends Cache-Control: no-store, so browsers and proxies do not keep a copy
            // of this per-filter response.
            Response.Cache.SetNoStore();
            return View(data);
        }

        /// <summary>
        /// Renders the summary area for the selected activity type. Allowed-only reuses the
        /// all-activity builder with its allowedOnly flag set, and the three filtered breakdowns
        /// share one builder that picks its chart series by type. An activity type outside the
        /// listed cases leaves the result null, which MVC turns into an empty response.
        /// </summary>
        public ActionResult General(ActivityData data)
        {
            PageDataHelper.UpdatePageData(HttpContext, data, PageType.Activity);
            ActionResult a = null;
            switch (data.ActivityType)
            {
                case ActivityType.AllActivity:
                    a = GetGeneralViewForAllActivity(data);
                    break;
                case ActivityType.AllowedOnly:
                    a = GetGeneralViewForAllActivity(data, true);
                    break;
                case ActivityType.FilteredOnlyByPolicy:
                case ActivityType.FilteredOnlyByAction:
                case ActivityType.FilteredOnlyByType:
                    a = GetGeneralViewForFilteredOnly(data);
                    break;
                case ActivityType.Searches:
                    a = GetGeneralViewForSearches(data);
                    break;
            }
            return a;
        }

        /// <summary>
        /// Renders the partial view named after this action with the posted model and caching
        /// disabled.
        /// </summary>
        public ActionResult DetailedActivity(ActivityData data)
        {
            PageDataHelper.UpdatePageData(HttpContext, data, PageType.Activity);
            Response.Cache.SetNoStore();
            return PartialView(data);
        }

        /// <summary>
        /// Chooses the breakdown partial for the selected tab. Category, user and website tabs pass
        /// their first and last column captions to GetActivityGrid, which branches again on
        /// activity type. The same tab can therefore yield a plain grid, an allowed-only pie view
        /// or a filtered pie view. Search tabs first load pie data into ViewBag.ChartData and then
        /// render DetailedSearchTerms. A grid type with no case returns null.
        /// </summary>
        public ActionResult ActivityGrid(ActivityData data, int? pageSize)
        {
            PageDataHelper.UpdatePageData(HttpContext, data, PageType.Activity);
            ActionResult a = null;
            // A page size from the client is written to session under "PageSize"; when none is
            // sent, any value already in session stays.
            if (pageSize.HasValue)
            {
                Session["PageSize"] = pageSize.Value;
            }
            switch (data.GridType)
            {
                case GridType.Policies:
                    a = PartialView("ActivityPoliciesGrid", data);
                    break;
                case GridType.Categories:
                    a = GetActivityGrid(data, Resources.Resources.Category, Resources.Resources.Users);
                    break;
                case GridType.Users:
                    // On the Users tab the Searches activity type takes the search path, with
                    // search pie data and the DetailedSearchTerms view, instead of the
                    // user/website grid.
                    if (data.ActivityType == ActivityType.Searches)
                    {
                        this.LoadSearchChartData(data);
                        a = PartialView("DetailedSearchTerms", data);
                    }
                    else
                    {
                        a = GetActivityGrid(data, Resources.Resources.User, Resources.Resources.Websites);
                    }
                    break;
                case GridType.Websites:
                    // The Websites tab has two sub-views: the first groups by domain, any other
                    // sub-index by site. ConvertActivityFilter applies the same split to
                    // Filter.Type.
                    if (data.GridSubIndex == GridSubIndex.First)
                    {
                        a = GetActivityGrid(data, Resources.Resources.Domain, Resources.Resources.Users);
                    }
                    else
                    {
                        a = GetActivityGrid(data, Resources.Resources.Site, Resources.Resources.Users);
                    }
                    break;
                case GridType.EventLog:
                    a = PartialView("ActivityEventLog", data);
                    break;
                case GridType.SearchTerms:
                case GridType.SearchEngines:
                    this.LoadSearchChartData(data);
                    a = PartialView("DetailedSearchTerms", data);
                    break;
                case GridType.SearchEventLog:
                    a = PartialView("SearchTermsLogGrid", data);
                    break;
            }
            Response.Cache.SetNoStore();
            return a;
        }

        /// <summary>
        /// Renders the ActivityGrid partial with captions for the selected tab and puts the IDs of
        /// the top ten entities by web requests into ViewBag.TopIDList. The view result is created
        /// before that ViewBag entry is set. This still works because a view result shares the
        /// controller's ViewData and renders only after the action returns. GridType.Default gets
        /// the same captions as the Users tab, and the EventLog tab renders its own partial but
        /// still runs the top-ten query.
        /// </summary>
        public ActionResult ActivityEntityGrid(ActivityData data, int? pageSize)
        {
            PageDataHelper.UpdatePageData(HttpContext, data, PageType.Activity);
            if (pageSize.HasValue)
            {
                Session["PageSize"] = pageSize;
            }

            ActionResult a = null;
            var gridData = new ActivityGridData();
            gridData.ActivityData = data;
            switch (data.GridType)
            {
                case GridType.Categories:
                    gridData.FirstColumnName = Resources.Resources.Category;
                    gridData.LastColumnNane = Resources.Resources.Users;
                    a = PartialView("ActivityGrid", gridData);
                    break;
                case GridType.Users:
                case GridType.Default:
                    gridData.FirstColumnName = Resources.Resources.User;
                    gridData.LastColumnNane = Resources.Resources.Websites;
                    a = PartialView("ActivityGrid", gridData);
                    break;
                case GridType.Websites:
                    if (data.GridSubIndex == GridSubIndex.First)
                    {
                        gridData.FirstColumnName = Resources.Resources.Domain;
                    }
                    else
                    {
                        gridData.FirstColumnName = Resources.Resources.Site;
                    }
                    gridData.LastColumnNane = Resources.Resources.Users;
                    a = PartialView("ActivityGrid", gridData);
                    break;
                case GridType.EventLog:
                    a = PartialView("ActivityEventLog", data);
                    break;
            }

            // The top-ten query is fixed at page 1, ten rows, web requests descending, independent
            // of the grid's own paging and sort.
            var dateRange = DateTimeHelper.GetDateRange(HttpContext).ToServicesDateRange();
            var timeScale = this.ConvertTimeScale(data.TimeScale);
            var filter = ConvertActivityFilter(data);
            var pageInfo = new PageInfo { Page = 1, PageSize = 10 };
            filter.DateRange = dateRange;
            filter.PageInfo = pageInfo;
            filter.SortColumn = SortColumn.WebRequests;
            filter.SortOrder = SortOrder.Descending;
            // The allowed-only flag is true only for ActivityType.AllowedOnly. Every other type,
            // filtered ones included, queries the unrestricted statistics.
            var topStatistics = ActivityDataProvider.GetActivityStatistics(filter, data.ActivityType == ActivityType.AllowedOnly);
            var ids = topStatistics.Select(s => s.Id).ToList();
            ViewBag.TopIDList = ids;
            
            return a;
        }
        
        /// <summary>
        /// Renders the policy breakdown partial named after this action and fills ViewBag.TopIDList
        /// with the top ten rows by policy count. The breakdown kind follows the activity type, and
        /// any type other than the three filtered ones keeps the Policy kind assigned at the start.
        /// </summary>
        public ActionResult ActivityPolicyEntityGrid(ActivityData data, int? pageSize)
        {
            PageDataHelper.UpdatePageData(HttpContext, data, PageType.Activity);
            if (pageSize.HasValue)
            {
                Session["PageSize"] = pageSize.Value;
            }
            // The top ten are again fixed at page 1 and ten rows, here ordered by policy count
            // descending.
            var dateRange = DateTimeHelper.GetDateRange(HttpContext).ToServicesDateRange();
            var timeScale = this.ConvertTimeScale(data.TimeScale);
            var filter = ConvertActivityFilter(data);
            var pageInfo = new PageInfo { Page = 1, PageSize = 10 };
            filter.DateRange = dateRange;
            filter.PageInfo = pageInfo;
            filter.SortColumn = SortColumn.PoliciesCount;
            filter.SortOrder = SortOrder.Descending;
            var blockedInfoType = BlockedInfoType.Policy;
            switch (data.ActivityType)
            {
                case ActivityType.FilteredOnlyByPolicy:
                    blockedInfoType = BlockedInfoType.Policy;
                    break;
                case ActivityType.FilteredOnlyByAction:
                    blockedInfoType = BlockedInfoType.Action;
                    break;
                case ActivityType.FilteredOnlyByType:
                    blockedInfoType = BlockedInfoType.Type;
                    break;
            }
            // The statistics query runs here. Only the projection to IDs is deferred and is
            // evaluated when the view enumerates TopIDList.
            ViewBag.TopIDList = ActivityDataProvider.GetFilteredActivityStatistics(filter, blockedInfoType)
                .Select(s => s.Id);
            Response.Cache.SetNoStore();
            return PartialView(data);
        }

        /// <summary>
        /// Renders SearchTermsGrid with a first-column caption chosen by tab and an empty last
        /// caption, plus the top ten search IDs in ViewBag.TopIDList. GridType.Default is treated
        /// as the search terms tab. Any other grid type leaves the result null, although the
        /// top-ten query still runs.
        /// </summary>
        public ActionResult SearchTermsDetailedGrid(ActivityData data, int? pageSize)
        {
            PageDataHelper.UpdatePageData(HttpContext, data, PageType.Activity);
            if (pageSize.HasValue)
            {
                Session["PageSize"] = pageSize;
            }

            ActionResult a = null;
            var gridData = new ActivityGridData();
            gridData.ActivityData = data;
            gridData.LastColumnNane = string.Empty;
            switch (data.GridType)
            {
                case GridType.Default:
                case GridType.SearchTerms:
                    gridData.FirstColumnName = Resources.Resources.Searches;
                    a = PartialView("SearchTermsGrid", gridData);
                    break;
                case GridType.Users:
                    gridData.FirstColumnName = Resources.Resources.User;
                    a = PartialView("SearchTermsGrid", gridData);
                    break;
                case GridType.SearchEngines:
                    gridData.FirstColumnName = Resources.Resources.SearchEngines;
                    a = PartialView("SearchTermsGrid", gridData);
                    break;
            }

            // Top-ten search rows: page 1, ten rows, ordered by SearchTerm descending.
            var dateRange = DateTimeHelper.GetDateRange(HttpContext).ToServicesDateRange();
            var timeScale = this.ConvertTimeScale(data.TimeScale);
            var filter = this.ConvertActivityFilter(data);
            var pageInfo = new PageInfo { Page = 1, PageSize = 10 };
            filter.DateRange = dateRange;
            filter.PageInfo = pageInfo;
            filter.SortColumn = SortColumn.SearchTerm;
            filter.SortOrder = SortOrder.Descending;
            var topStatistics = SearchTermsDataProvider.GetSearchStatistics(filter);
            var ids = topStatistics.Select(s => s.Id);
            ViewBag.TopIDList = ids.ToList();
            
            return a;
        }

        /// <summary>
        /// Telerik grid callback with custom binding. The grid posts page, page size and sort
        /// descriptors in the GridCommand, and this action returns only that page's rows together
        /// with the full row count, so paging and sorting happen in the data provider. The row
        /// shape depends on activity type. All-activity and allowed-only rows carry time and
        /// request statistics, and filtered rows carry per-action, per-policy or per-type counts.
        /// </summary>
        [GridAction(EnableCustomBinding = true)]
        public ActionResult GetActivityItems(GridCommand command, ActivityData data)
        {
            var dateRange = DateTimeHelper.GetDateRange(HttpContext).ToServicesDateRange();
            var pageInfo = new PageInfo { Page = command.Page, PageSize = command.PageSize };
            // Both sort columns are computed up front because only the switch below knows which
            // applies. The web-request column serves all-activity and allowed-only, and the
            // policies column serves the three filtered types.
            var sortColumn = SortColumn.WebRequests;
            var filteredActivitySortColumn = SortColumn.PoliciesCount;
            var sortOrder = SortOrder.Descending;
            // Only the first sort descriptor is used, and further ones from a multi-column sort
            // are ignored. Without any, rows come in descending order of the default column.
            if (command.SortDescriptors.Any())
            {
                sortColumn = GetSortColumn(command.SortDescriptors[0].Member, data.GridType);
                filteredActivitySortColumn = GetFilteredSortColumn(command.SortDescriptors[0].Member, data);
                sortOrder = SortingHelper.GetSortOrder(command.SortDescriptors[0].SortDirection);
            }

            // Index is the 1-based row number across pages. Example: page 3 with page size 10
            // gives startIndex 21, so the rows are numbered 21 to 30.
            var startIndex = (command.Page - 1) * command.PageSize + 1;
            IEnumerable<dynamic> items = null;
            Filter filter = null;
            var itemCount = 0;

            // ActivityType.Searches has no case here, so for it Data stays null and Total stays 0.
            switch (data.ActivityType)
            {
                case ActivityType.AllActivity:
                    filter = this.ConvertActivityFilter(data);
                    filter.DateRange = dateRange;
                    filter.PageInfo = pageInfo;
                    filter.SortColumn = sortColumn;
                    filter.SortOrder = sortOrder;
                    var activityStatistics = ActivityDataProvider.GetActivityStatistics(filter);
                    // FilteredPercentage has two decimals and a trailing percent sign; for example
                    // 7 becomes "7.00 %". The Select is not materialised, so the projection runs
                    // when Data is enumerated.
                    items = activityStatistics.Select((u, i) => new ActivityGridViewModel
                    {
                        Index = startIndex + i,
                        ID = u.Id,
                        AverageTime = u.AverageTime.ToSurfTimeString(),
                        EntityCount = u.UserSiteCount,
                        Filtered = u.Filtered,
                        FilteredPercentage = string.Format("{0:0.00} %", u.FilteredPercentage),
                        Name = u.Name,
                        SurfTime = u.SurfTime.ToSurfTimeString(),
                        WebRequests = u.RequestCount,
                        WebRequestsAverage = u.RequestCountAverage.ToString()
                    });
                    itemCount = ActivityDataProvider.GetCount(filter);
                    break;
                case ActivityType.AllowedOnly:
                    // The allowed-only branch leaves out the Filtered columns and passes the
                    // allowed-only flag to both the statistics and the count, so the rows and the
                    // total come from the same restricted set.
                    filter = this.ConvertActivityFilter(data, true);
                    filter.DateRange = dateRange;
                    filter.PageInfo = pageInfo;
                    filter.SortColumn = sortColumn;
                    filter.SortOrder = sortOrder;
                    var allowedActivityStatistics = ActivityDataProvider.GetActivityStatistics(filter, true);
                    items = allowedActivityStatistics.Select((u, i) => new ActivityGridViewModel
                    {
                        Index = startIndex + i,
                        ID = u.Id,
                        AverageTime = u.AverageTime.ToSurfTimeString(),
                        EntityCount = u.UserSiteCount,
                        Name = u.Name,
                        SurfTime = u.SurfTime.ToSurfTimeString(),
                        WebRequests = u.RequestCount,
                        WebRequestsAverage = u.RequestCountAverage.ToString()
                    });
                    itemCount = ActivityDataProvider.GetCount(filter, true);
                    break;
                // Each filtered breakdown fills a different subset of ActivityEntityViewModel. By
                // action it sets the per-action counts, by policy the breach count and percentage,
                // and by type the security, download and filter counts. Properties that are not
                // set keep their defaults.
                case ActivityType.FilteredOnlyByAction:
                    filter = this.ConvertActivityFilter(data);
                    filter.DateRange = dateRange;
                    filter.PageInfo = pageInfo;
                    filter.SortColumn = filteredActivitySortColumn;
                    filter.SortOrder = sortOrder;
                    var filteredActivityStatisticsByAction = ActivityDataProvider.GetFilteredActivityStatistics(filter, BlockedInfoType.Action);
                    items = filteredActivityStatisticsByAction.Select((u, i) => new ActivityEntityViewModel
                    {
                        Index = startIndex + i,
                        Breached = u.Breached,
                        Blocked = u.Blocked,
                        Limited = u.Limited,
                        Warned = u.Warned,
                        WarnedAndContinued = u.WarnedAndContinued,
                        Name = u.Name,
                        ID = u.Id
                    });
                    // GetFilteredCount receives the same filter object as the rows, paging and
                    // sort included.
                    itemCount = ActivityDataProvider.GetFilteredCount(filter);
                    break;
                case ActivityType.FilteredOnlyByPolicy:
                    filter = this.ConvertActivityFilter(data);
                    filter.DateRange = dateRange;
                    filter.PageInfo = pageInfo;
                    filter.SortColumn = filteredActivitySortColumn;
                    filter.SortOrder = sortOrder;
                    var filteredActivityStatisticsByPolicy = ActivityDataProvider.GetFilteredActivityStatistics(filter, BlockedInfoType.Policy);
                    items = filteredActivityStatisticsByPolicy.Select((u, i) => new ActivityEntityViewModel
                    {
                        Index = startIndex + i,
                        ID = u.Id,
                        Name = u.Name,
                        Breached = u.Breached,
                        BreachedPercentage = string.Format("{0:0.00} %", u.BreachedPercentage)
                    });
                    itemCount = ActivityDataProvider.GetFilteredCount(filter);
                    break;
                case ActivityType.FilteredOnlyByType:
                    filter = this.ConvertActivityFilter(data);
                    filter.DateRange = dateRange;
                    filter.PageInfo = pageInfo;
                    filter.SortColumn = filteredActivitySortColumn;
                    filter.SortOrder = sortOrder;
                    var filteredActivityStatisticsByType = ActivityDataProvider.GetFilteredActivityStatistics(filter, BlockedInfoType.Type);
                    items = filteredActivityStatisticsByType.Select((u, i) => new ActivityEntityViewModel
                    {
                        Index = startIndex + i,
                        ID = u.Id,
                        Name = u.Name,
                        Breached = u.Breached,
                        Security = u.Security,
                        Download = u.Download,
                        Filter = u.Filter
                    });
                    itemCount = ActivityDataProvider.GetFilteredCount(filter);
                    break;
            }

            // Total comes from the separate count query, not from the number of rows on this page.
            var gridModel = new GridModel()
            {
                Data = items,
                Total = itemCount
            };
            Response.Cache.SetNoStore();
            return PartialView(gridModel);
        }

        /// <summary>
        /// Grid callback for the search statistics grid. The default order is by search term count
        /// descending, and a sort descriptor is translated by GetSortColumn, where Count and
        /// Percentage both map to SearchTerm. The filter type that ConvertActivityFilter derives
        /// from the tab decides whether the rows are search terms, search engines or users.
        /// </summary>
        [GridAction(EnableCustomBinding = true)]
        public ActionResult GetSearchTermsGridItems(GridCommand command, ActivityData data)
        {
            var dateRange = DateTimeHelper.GetDateRange(HttpContext).ToServicesDateRange();
            var pageInfo = new PageInfo { Page = command.Page, PageSize = command.PageSize };
            var sortColumn = SortColumn.SearchTerm;
            var sortOrder = SortOrder.Descending;
            if (command.SortDescriptors.Any())
            {
                sortColumn = GetSortColumn(command.SortDescriptors[0].Member, data.GridType);
                sortOrder = SortingHelper.GetSortOrder(command.SortDescriptors[0].SortDirection);
            }

            var startIndex = (command.Page - 1) * command.PageSize + 1;
            IEnumerable<dynamic> items = null;
            var filter = this.ConvertActivityFilter(data);
            filter.DateRange = dateRange;
            filter.PageInfo = pageInfo;
            filter.SortColumn = sortColumn;
            filter.SortOrder = sortOrder;

            var statistics = SearchTermsDataProvider.GetSearchStatistics(filter);
            // ToList runs the projection at once, so the provider's result is enumerated a single
            // time inside this action.
            items = statistics.Select((s, i) => new SearchTermsGridViewModel
            {
                Index = startIndex + i,
                Id = s.Id,
                Name = s.Name,
                Count = s.Count,
                Percentage = string.Format("{0:0.00} %", s.Percentage)
            }).ToList();

            var itemCount = SearchTermsDataProvider.GetCount(filter);
            var gridModel = new GridModel()
            {
                Data = items,
                Total = itemCount
            };
            Response.Cache.SetNoStore();
            return PartialView(gridModel);
        }

        /// <summary>
        /// Grid callback for the search log. Unlike the other grids, it defaults to Time ascending,
        /// oldest first. The total comes from the same SearchTermsDataProvider.GetCount as the
        /// statistics grid, applied to this filter, whose Type is Entity for the search log tab.
        /// </summary>
        [GridAction(EnableCustomBinding = true)]
        public ActionResult GetSearchTermsLogGridItems(GridCommand command, ActivityData data)
        {
            var dateRange = DateTimeHelper.GetDateRange(HttpContext).ToServicesDateRange();
            var pageInfo = new PageInfo { Page = command.Page, PageSize = command.PageSize };
            var sortColumn = SortColumn.Time;
            var sortOrder = SortOrder.Ascending;
            if (command.SortDescriptors.Any())
            {
                sortColumn = GetSortColumn(command.SortDescriptors[0].Member, data.GridType);
                sortOrder = SortingHelper.GetSortOrder(command.SortDescriptors[0].SortDirection);
            }

            var startIndex = (command.Page - 1) * command.PageSize + 1;
            IEnumerable<dynamic> items = null;
            var filter = this.ConvertActivityFilter(data);
            filter.DateRange = dateRange;
            filter.PageInfo = pageInfo;
            filter.SortColumn = sortColumn;
            filter.SortOrder = sortOrder;

            var logEntries = SearchTermsDataProvider.GetSearchTermLogData(filter);
            items = logEntries.Select((s, i) => new SearchTermsLogGridViewModel
            {
                Index = startIndex + i,
                SearchTerm = s.SearchTerm,
                Time = s.Time.ToString(),
                SearchEngine = s.SearchEngine,
                User = s.User
            }).ToList();

            var itemCount = SearchTermsDataProvider.GetCount(filter);
            var gridModel = new GridModel()
            {
                Data = items,
                Total = itemCount
            };
            Response.Cache.SetNoStore();
            return PartialView(gridModel);
        }

        /// <summary>
        /// Grid callback for the filtered breakdown by action, policy or type. Sort member names
        /// are translated by GetFilteredSortColumn, and each row gets breach, user and, where
        /// applicable, policy counts with two-decimal percentages.
        /// </summary>
        [GridAction(EnableCustomBinding = true)]
        public ActionResult GetActivityPolicyItems(GridCommand command, ActivityData data)
        {
            IEnumerable<ActivityPolicyViewModel> activityPolicyViewModels = null;
            var dateRange = DateTimeHelper.GetDateRange(HttpContext).ToServicesDateRange();
            // With no sort descriptor, rows come by policy count descending.
            var pageInfo = new PageInfo { Page = command.Page, PageSize = command.PageSize };
            var sortColumn = SortColumn.PoliciesCount;
            var sortOrder = SortOrder.Descending;
            if (command.SortDescriptors.Any())
            {
                sortColumn = GetFilteredSortColumn(command.SortDescriptors[0].Member, data);
                sortOrder = SortingHelper.GetSortOrder(command.SortDescriptors[0].SortDirection);
            }
            var filter = this.ConvertActivityFilter(data);
            filter.DateRange = dateRange;
            filter.PageInfo = pageInfo;
            filter.SortColumn = sortColumn;
            filter.SortOrder = sortOrder;

            var startIndex = (command.Page - 1) * command.PageSize + 1;
            switch (data.ActivityType)
            {
                case ActivityType.FilteredOnlyByAction:
                    var filteredActivityStatisticsByAction = ActivityDataProvider.GetFilteredActivityStatistics(filter, BlockedInfoType.Action);
                    // When Name is sorted on the action breakdown, GetFilteredSortColumn yields
                    // ActivityPolicyAction and the rows are also reordered here by Name in memory.
                    // The reorder touches only the page already returned by the provider. Index is
                    // assigned afterwards, so the numbering follows the reordered page.
                    if (filter.SortColumn == SortColumn.ActivityPolicyAction)
                    {
                        filteredActivityStatisticsByAction = filter.SortOrder == SortOrder.Ascending ? filteredActivityStatisticsByAction.OrderBy(s => s.Name) : filteredActivityStatisticsByAction.OrderByDescending(s => s.Name);
                    }
                    // PrettyName shows the action name WarnedAndContinue, matched
                    // case-insensitively, as "Warned And Continue"; any other name is shown
                    // unchanged.
                    activityPolicyViewModels = filteredActivityStatisticsByAction.Select((u, i) => new ActivityPolicyViewModel
                    {
                        BreachedCount = u.Breached,
                        BreachedPercentage = string.Format("{0:0.00} %", u.BreachedPercentage),
                        ID = u.Id,
                        Index = startIndex + i,
                        Name = u.Name,
                        PrettyName = u.Name.Equals("WarnedAndContinue", StringComparison.InvariantCultureIgnoreCase) ? "Warned And Continue" : u.Name,
                        PoliciesCount = u.Policies,
                        PoliciesPercentage = string.Format("{0:0.00} %", u.PoliciesPercentage),
                        UsersCount = u.Users,
                        UsersPercentage = string.Format("{0:0.00} %", u.UsersPercentage)
                    });
                    break;
                // The policy breakdown has no in-memory reorder. Its rows carry the policy's
                // action and type as enum names instead of policy counts.
                case ActivityType.FilteredOnlyByPolicy:
                    var filteredActivityStatisticsByPolicy = ActivityDataProvider.GetFilteredActivityStatistics(filter, BlockedInfoType.Policy);
                    activityPolicyViewModels = filteredActivityStatisticsByPolicy.Select((u, i) => new ActivityPolicyViewModel
                    {
                        BreachedCount = u.Breached,
                        BreachedPercentage = string.Format("{0:0.00} %", u.BreachedPercentage),
                        ID = u.Id,
                        Index = startIndex + i,
                        Name = u.Name,
                        Action = u.Action.ToString(),
                        Type = u.Type.ToString(),
                        UsersCount = u.Users,
                        UsersPercentage = string.Format("{0:0.00} %", u.UsersPercentage)
                    });
                    break;
                case ActivityType.FilteredOnlyByType:
                    var filteredActivityStatisticsByType = ActivityDataProvider.GetFilteredActivityStatistics(filter, BlockedInfoType.Type);
                    // Same in-memory reorder as the action breakdown, triggered here by the
                    // FilteredType column.
                    if (filter.SortColumn == SortColumn.FilteredType)
                    {
                        filteredActivityStatisticsByType = filter.SortOrder == SortOrder.Ascending ? filteredActivityStatisticsByType.OrderBy(s => s.Name) : filteredActivityStatisticsByType.OrderByDescending(s => s.Name);
                    }
                    activityPolicyViewModels = filteredActivityStatisticsByType.Select((u, i) => new ActivityPolicyViewModel
                    {
                        BreachedCount = u.Breached,
                        BreachedPercentage = string.Format("{0:0.00} %", u.BreachedPercentage),
                        ID = u.Id,
                        Index = startIndex + i,
                        Name = u.Name,
                        PoliciesCount = u.Policies,
                        PoliciesPercentage = string.Format("{0:0.00} %", u.PoliciesPercentage),
                        UsersCount = u.Users,
                        UsersPercentage = string.Format("{0:0.00} %", u.UsersPercentage)
                    });
                    break;
            }
            // An activity type outside the three filtered ones leaves Data null, but the count
            // query still runs.
            var gridModel = new GridModel()
            {
                Data = activityPolicyViewModels,
                Total = ActivityDataProvider.GetFilteredCount(filter)
            };
            return PartialView(gridModel);
        }

        /// <summary>
        /// All-activity and allowed-only share one raw request log builder. Every other activity
        /// type, Searches included, goes through the filtered request log.
        /// </summary>
        [GridAction(EnableCustomBinding = true)]
        public ActionResult GetActivityEventLog(GridCommand command, ActivityData data)
        {
            ActionResult a = null;
            if (data.ActivityType == ActivityType.AllActivity || data.ActivityType == ActivityType.AllowedOnly)
            {
                a = GetActivityEventLogForAllActivity(command, data, data.ActivityType == ActivityType.AllowedOnly);
            }
            else
            {
                a = GetActivityEventLogForFilteredOnly(command, data);
            }
            return a;
        }

        /// <summary>
        /// Builds one page of the raw request log. The page type passed to GetWebRequests switches
        /// between allowed and all activity, and the count delegate passes the matching
        /// allowed-only flag.
        /// </summary>
        private ActionResult GetActivityEventLogForAllActivity(GridCommand command, ActivityData data, bool allowedOnly)
        {
            var dateRange = DateTimeHelper.GetDateRange(HttpContext).ToServicesDateRange();
            var pageInfo = new PageInfo { Page = command.Page, PageSize = command.PageSize };
            // With no sort descriptor, the newest requests come first.
            var sortColumn = SortColumn.Time;
            var sortOrder = SortOrder.Descending;
            if (command.SortDescriptors.Any())
            {
                sortColumn = GetEventLogSortColumn(command.SortDescriptors[0].Member, data); ;
                sortOrder = SortingHelper.GetSortOrder(command.SortDescriptors[0].SortDirection);
            }
            var filter = this.ConvertActivityFilter(data);
            filter.DateRange = dateRange;
            filter.PageInfo = pageInfo;
            filter.SortColumn = sortColumn;
            filter.SortOrder = sortOrder;

            var startIndex = (command.Page - 1) * command.PageSize + 1;
            LANDETRO.WebMonitor.UI.Services.Models.PageType pageType = allowedOnly ? LANDETRO.WebMonitor.UI.Services.Models.PageType.AllowedActivity : LANDETRO.WebMonitor.UI.Services.Models.PageType.Activity;
            var webRequests = ActivityDataProvider.GetWebRequests(filter, pageType);
            // WebRequestWithoutQueryString keeps the URL up to the first '?'; for example
            // "host/path?a=1" becomes "host/path", and a URL without '?' is kept whole. An empty
            // or blank IP name shows the NA resource, and the action column is the resource string
            // keyed by the action's enum name.
            var activityModel = webRequests.Select((u, i) => new ActivityEventLogViewModel
            {
                Index = startIndex + i,
                WebRequest = u.URL,
                WebRequestWithoutQueryString = (u.URL.IndexOf('?') < 0) ? u.URL : u.URL.Substring(0, u.URL.IndexOf('?')),
                Time = u.Timestamp.ToString(),
                User = u.User.Name,
                IP = string.IsNullOrWhiteSpace(u.Ip.Name) ? Resources.Resources.NA : u.Ip.Name,
                PolicyActionNameType = Resources.Resources.ResourceManager.GetString(u.Action.ToString()),
                ReputationIndex = u.ReputationIndex
            });

            // PagingHelper receives this page's row count and a delegate for the count query. The
            // delegate runs only if the helper invokes it.
            var itemCount = PagingHelper.GetItemsCount(pageInfo, webRequests.Count(), () =>
            {
                return ActivityDataProvider.GetCount(filter, (data.ActivityType == ActivityType.AllowedOnly));
            });

            var gridModel = new GridModel()
            {
                Data = activityModel,
                Total = itemCount
            };
            return PartialView(gridModel);
        }

        /// <summary>
        /// Builds the search summary: four nuggets for searches with a per-period average, search
        /// engines, users with a per-period average, and the top search term. It also builds the
        /// searches-over-time chart as two series in ViewBag.
        /// </summary>
        private ActionResult GetGeneralViewForSearches(ActivityData data)
        {
            var dateRange = DateTimeHelper.GetDateRange(HttpContext).ToServicesDateRange();
            var timeScale = this.ConvertTimeScale(data.TimeScale);
            var filter = this.ConvertActivityFilter(data);
            filter.DateRange = dateRange;
            filter.TimeScale = timeScale;
            var nuggets = SearchTermsDataProvider.GetSearchTermNuggets(filter);
            var nuggetsViewModel = new List<NuggetViewModel>();
            // Details reads like "<Avg> 12 / <period>". The period word is the resource keyed by
            // the time scale's enum name, lowercased.
            nuggetsViewModel.Add(new NuggetViewModel
            {
                Name = Resources.Resources.Searches,
                Value = nuggets.SearchTermsCount.ToString(),
                Details = string.Format("{0} {1} / {2}", Resources.Resources.Avg, nuggets.SearchTermsAverage,
                    Resources.Resources.ResourceManager.GetString(data.TimeScale.ToString()).ToLower())
            });
            nuggetsViewModel.Add(new NuggetViewModel
            {
                Name = Resources.Resources.SearchEngines,
                Value = nuggets.SearchEnginesCount.ToString()
            });
            nuggetsViewModel.Add(new NuggetViewModel
            {
                Name = Resources.Resources.Users,
                Value = nuggets.UsersCount.ToString(),
                Details = string.Format("{0} {1} / {2}", Resources.Resources.Avg, nuggets.UsersAverage,
                    Resources.Resources.ResourceManager.GetString(data.TimeScale.ToString()).ToLower())
            });
            nuggetsViewModel.Add(new NuggetViewModel
            {
                Name = Resources.Resources.TopSearch,
                Value = nuggets.TopSearchTerm
            });
            ViewBag.Nuggets = nuggetsViewModel;

            // Converts each chart key to milliseconds since Constants.JsMinDate, shifted by the
            // server's local UTC offset at that key. Example: with an offset of +120 minutes the
            // base moves two hours later, so the value is 7,200,000 ms less than the plain
            // difference.
            Func<ChartData, double> toJsMilliseconds = (acd) => (acd.Key - (Constants.JsMinDate.AddMinutes(TimeZone.CurrentTimeZone.GetUtcOffset(acd.Key).TotalMinutes))).TotalMilliseconds;
            // Both series come from the same SearchesChartData, so TimePoints and SearchPoints
            // line up index by index. Both stay deferred until the view enumerates them.
            ViewBag.TimePoints = nuggets.SearchesChartData.Select(toJsMilliseconds);
            ViewBag.SearchPoints = nuggets.SearchesChartData.Select(i => i.Value);

            return PartialView("SearchTermsGeneral", data);
        }

        /// <summary>
        /// Builds one page of the filtered request log. Sort names are mapped by
        /// GetFilteredEventLogSortColumn, and rows come from GetWebRequests with
        /// PageType.FilteredActivity.
        /// </summary>
        private ActionResult GetActivityEventLogForFilteredOnly(GridCommand command, ActivityData data)
        {
            var dateRange = DateTimeHelper.GetDateRange(HttpContext).ToServicesDateRange();
            var pageInfo = new PageInfo { Page = command.Page, PageSize = command.PageSize };
            var sortColumn = SortColumn.FilteredTimestamp;
            var sortOrder = SortOrder.Descending;
            if (command.SortDescriptors.Any())
            {
                sortColumn = GetFilteredEventLogSortColumn(command.SortDescriptors[0].Member, data);
                sortOrder = SortingHelper.GetSortOrder(command.SortDescriptors[0].SortDirection);
            }
            var filter = this.ConvertActivityFilter(data);
            filter.DateRange = dateRange;
            filter.PageInfo = pageInfo;
            filter.SortColumn = sortColumn;
            filter.SortOrder = sortOrder;

            var startIndex = (command.Page - 1) * command.PageSize + 1;
            var webRequests = ActivityDataProvider.GetWebRequests(filter, LANDETRO.WebMonitor.UI.Services.Models.PageType.FilteredActivity);
            // PolicyActionNameType depends on the breakdown. It is the policy name for by-policy,
            // the type's enum name for by-type, and otherwise the action's resource text.
            var activityModel = webRequests.Select((u, i) => new ActivityEventLogViewModel
            {
                Index = startIndex + i,
                WebRequest = u.URL,
                WebRequestWithoutQueryString = (u.URL.IndexOf('?') < 0) ? u.URL : u.URL.Substring(0, u.URL.IndexOf('?')),
                Time = u.Timestamp.ToString(),
                User = u.User.Name,
                IP = string.IsNullOrWhiteSpace(u.Ip.Name) ? Resources.Resources.NA : u.Ip.Name,
                PolicyActionNameType = data.ActivityType == ActivityType.FilteredOnlyByPolicy
                    ? u.Policy.Name : data.ActivityType == ActivityType.FilteredOnlyByType
                    ? u.Type.ToString() : Resources.Resources.ResourceManager.GetString(u.Action.ToString()),
                ReputationIndex =  u.ReputationIndex
            });

            int count;
            // When the first page comes back shorter than the page size, no count query is made
            // and its rows are the total.
            if (pageInfo.Page == 1 && pageInfo.PageSize > webRequests.Count())
            {
                count = webRequests.Count();
            }
            else
            {
                count = ActivityDataProvider.GetFilteredCount(filter);
            }

            var gridModel = new GridModel()
            {
                Data = activityModel,
                Total = count
            };
            return PartialView(gridModel);
        }

        /// <summary>
        /// Builds the summary for all activity or, with allowedOnly, for allowed activity only; the
        /// nuggets query gets the same flag as the filter. Four panels are shown: web requests with
        /// a per-period average, a users or rank panel, the peak day and the projected requests.
        /// </summary>
        private ActionResult GetGeneralViewForAllActivity(ActivityData data, bool allowedOnly = false)
        {
            var dateRange = DateTimeHelper.GetDateRange(HttpContext).ToServicesDateRange();
            var timeScale = this.ConvertTimeScale(data.TimeScale);
            var filter = this.ConvertActivityFilter(data, allowedOnly);
            filter.DateRange = dateRange;
            filter.TimeScale = timeScale;
            var nuggets = ActivityDataProvider.GetActivityNuggets(filter, allowedOnly);
            
            var nuggetsViewModel = new List<NuggetViewModel>();
            nuggetsViewModel.Add(new NuggetViewModel { Name = Resources.Resources.WebRequests, Value = nuggets.RequestCount.ToString(),
                Details = string.Format("{0} {1} / {2}", Resources.Resources.Avg, nuggets.RequestCountAverage, Resources.Resources.ResourceManager.GetString(data.TimeScale.ToString()).ToLower())});
            // With no user selected, the panel shows FilteredUsersCount over AllUsersCount, e.g.
            // "12 / 40". With a user selected, it shows that user's rank over AllUsersCount, e.g.
            // "3 / 40".
            if (data.UserID == default(int))
            {
                nuggetsViewModel.Add(new NuggetViewModel { Name = Resources.Resources.Users, Value = string.Format("{0} / {1}", nuggets.FilteredUsersCount, nuggets.AllUsersCount) });
            }
            else
            {
                nuggetsViewModel.Add(new NuggetViewModel { Name = Resources.Resources.OverallPosition, Value = string.Format("{0} / {1}", nuggets.UserRank, nuggets.AllUsersCount) });
            }
            // A peak day equal to either Constants.COleMinDateTime or DateTime.MinValue is shown
            // as NA; any other date is formatted with ConvertDate.
            nuggetsViewModel.Add(new NuggetViewModel { Name = Resources.Resources.PeakDay,
                Value = nuggets.PeakDay == Constants.COleMinDateTime || nuggets.PeakDay == DateTime.MinValue ? Resources.Resources.NA : nuggets.PeakDay.ConvertDate(),
                Details = string.Format("{0} {1}", nuggets.PeakDayRequestCount, Resources.Resources.WebRequests.ToLower())});
            // The projected figure is always captioned with the ForCurrentMonth resource, whatever
            // date range is selected.
            nuggetsViewModel.Add(new NuggetViewModel { Name = Resources.Resources.ProjectedWebRequests, Value = nuggets.ProjectedRequestCount.ToString(),
                Details = Resources.Resources.ForCurrentMonth});
            ViewBag.Nuggets = nuggetsViewModel;

            // The time axis comes from the filtered series alone. The all-activity series adds
            // values only and is listed with ToList, while the other series stay deferred.
            Func<ChartData, double> toJsMilliseconds = (acd) => (acd.Key - (Constants.JsMinDate.AddMinutes(TimeZone.CurrentTimeZone.GetUtcOffset(acd.Key).TotalMinutes))).TotalMilliseconds;
            ViewBag.TimePoints = nuggets.FilteredActivityChartData.Select(toJsMilliseconds);
            ViewBag.FilteredPoints = nuggets.FilteredActivityChartData.Select(i => i.Value);
            // Allowed-only summaries set no AllActivityPoints entry, so the view sees that ViewBag
            // member as null.
            if (!allowedOnly)
            {
                ViewBag.AllActivityPoints = nuggets.AllActivityChartData.Select(i => i.Value).ToList();
            }

            return PartialView("General", data);
        }

        /// <summary>
        /// Builds the filtered summary. Breaches and warns are shown with per-period averages,
        /// followed by the top filtered category, top AV activity and top blocked website, each
        /// with hits, average hits per period and a user count. Chart series are added per
        /// breakdown.
        /// </summary>
        private ActionResult GetGeneralViewForFilteredOnly(ActivityData data)
        {
            var dateRange = DateTimeHelper.GetDateRange(HttpContext).ToServicesDateRange();
            var timeScale = this.ConvertTimeScale(data.TimeScale);
            var filter = this.ConvertActivityFilter(data);
            filter.DateRange = dateRange;
            filter.TimeScale = timeScale;
            var nuggets = ActivityDataProvider.GetFilteredActivityNuggets(filter);
            var nuggetsViewModel = new List<NuggetViewModel>();
            nuggetsViewModel.Add(new NuggetViewModel{ Name = Resources.Resources.Breaches, Value = nuggets.BlockedHits.ToString(), 
                Details = string.Format("{0} {1} / {2}", Resources.Resources.Avg, nuggets.BlockedHitsAverage, Resources.Resources.ResourceManager.GetString(data.TimeScale.ToString()).ToLower())});
            nuggetsViewModel.Add(new NuggetViewModel { Name = Resources.Resources.Warns, Value = nuggets.WarnedHits.ToString(), 
                Details = string.Format("{0} {1} / {2}", Resources.Resources.Avg, nuggets.WarnedHitsAverage, Resources.Resources.ResourceManager.GetString(data.TimeScale.ToString()).ToLower())});
            // The format reuses placeholder {1} for the hits word. Example: 120 hits, an average
            // of 17 and 9 users give "120 <hits>, 17 <hits> / <period>, 9 <users>", where each
            // bracketed word is a lowercased resource string.
            nuggetsViewModel.Add(new NuggetViewModel
            {
                Name = Resources.Resources.TopFilteredCategory,
                Value = nuggets.TopFilteredCategory,
                Details = string.Format("{0} {1}, {2} {1} / {3}, {4} {5}", nuggets.TopFilteredCategoryHits, 
                    Resources.Resources.Hits.ToLower(), nuggets.TopFilteredCategoryHitsAverage, 
                    Resources.Resources.ResourceManager.GetString(data.TimeScale.ToString()).ToLower(), 
                    nuggets.TopFilteredCategoryUsers, Resources.Resources.Users.ToLower())
            });
            nuggetsViewModel.Add(new NuggetViewModel
            {
                Name = Resources.Resources.TopAVActivity,
                Value = nuggets.TopAVActivity,
                Details = string.Format("{0} {1}, {2} {1} / {3}, {4} {5}", nuggets.TopAVActivityHits,
                    Resources.Resources.Hits.ToLower(), nuggets.TopAVActivityHitsAverage, 
                    Resources.Resources.ResourceManager.GetString(data.TimeScale.ToString()).ToLower(), 
                    nuggets.TopAVActivityUsers, Resources.Resources.Users.ToLower())
            });
            nuggetsViewModel.Add(new NuggetViewModel
            {
                Name = Resources.Resources.TopBlockedWebsite,
                Value = nuggets.TopBlockedWebsite,
                Details = string.Format("{0} {1}, {2} {1} / {3}, {4} {5}", nuggets.TopBlockedWebsiteHits,
                    Resources.Resources.Hits.ToLower(), nuggets.TopBlockedWebsiteHitsAverage,
                    Resources.Resources.ResourceManager.GetString(data.TimeScale.ToString()).ToLower(),
                    nuggets.TopBlockedWebsiteUsers, Resources.Resources.Users.ToLower())
            });
            // Nuggets are set before the chart section, so the panels are filled even when the
            // chart is skipped.
            ViewBag.Nuggets = nuggetsViewModel;
            // Chart Points
            IEnumerable<FilteredActivityChartData> chartFilteredActivityData = null;
            // Chart points are loaded unless the scale is hourly over a range longer than one day.
            // Example: Hour over 3 days skips the chart and sets no series entries, while Day over
            // 3 days or Hour over 1 day loads it.
            if (filter.TimeScale != TimeScale.Hour || filter.DateRange.TimeSpan <= TimeSpan.FromDays(1))
            {
                Func<ChartData, double> toJsMilliseconds = (acd) => (acd.Key - (Constants.JsMinDate.AddMinutes(TimeZone.CurrentTimeZone.GetUtcOffset(acd.Key).TotalMinutes))).TotalMilliseconds;
                // General calls this builder only for the three filtered types, so one of these
                // cases always applies.
                switch (data.ActivityType)
                {
                    case ActivityType.FilteredOnlyByPolicy:
                        chartFilteredActivityData = ActivityDataProvider.GetFilteredActivityChartDataByPolicy(filter);
                        break;
                    case ActivityType.FilteredOnlyByAction:
                        chartFilteredActivityData = ActivityDataProvider.GetFilteredActivityChartDataByPolicyAction(filter);
                        break;
                    case ActivityType.FilteredOnlyByType:
                        chartFilteredActivityData = ActivityDataProvider.GetFilteredActivityChartDataByPolicyType(filter);
                        break;
                }

                // The first series supplies both the shared time axis and Series1, so at least one
                // series must be returned. Later series become Series2, Series3 and so on by
                // position. Example: three series fill Series1Name/Value through
                // Series3Name/Value, all plotted against the first series' times.
                ViewBag.TimePoints = chartFilteredActivityData.ElementAt(0).ChartData.Select(toJsMilliseconds);
                this.ViewData["Series1Name"] = chartFilteredActivityData.ElementAt(0).Name;
                this.ViewData["Series1Value"] = chartFilteredActivityData.ElementAt(0).ChartData.Select(i => i.Value);
                for (var i = 1; i < chartFilteredActivityData.Count(); i++)
                {
                    this.ViewData[string.Format("Series{0}Name", i + 1)] = chartFilteredActivityData.ElementAt(i).Name;
                    this.ViewData[string.Format("Series{0}Value", i + 1)] = chartFilteredActivityData.ElementAt(i).ChartData.Select(s => s.Value);
                }
             }

            return PartialView("General", data);
        }

        /// <summary>
        /// Called by ActivityGrid for the Categories, Users and Websites tabs, which supply the
        /// captions. For all activity it renders the view named after the running action, which is
        /// ActivityGrid because that is the only caller, with the captions in ActivityGridData.
        /// Allowed-only and filtered types render pie views and do not use the captions. An
        /// unmatched activity type returns null.
        /// </summary>
        private ActionResult GetActivityGrid(ActivityData data, string firstColumnName, string lastColumnName)
        {
            ActionResult a = null;
            var gridData = new ActivityGridData { ActivityData = data };
            switch (data.ActivityType)
            {
                case ActivityType.AllActivity:
                    gridData.FirstColumnName = firstColumnName;
                    gridData.LastColumnNane = lastColumnName;
                    a = PartialView(gridData);
                    break;
                case ActivityType.AllowedOnly:
                    a = GetActivityGridForAllowedOnly(data);
                    break;
                case ActivityType.FilteredOnlyByPolicy:
                case ActivityType.FilteredOnlyByAction:
                case ActivityType.FilteredOnlyByType:
                    a = GetActivityGridForFilteredOnly(data);
                    break;
                case ActivityType.Searches:
                    gridData.FirstColumnName = firstColumnName;
                    gridData.LastColumnNane = lastColumnName;
                    a = PartialView("DetailedSearchTerms", data);
                    break;
            }
            return a;
        }
        
        /// <summary>
        /// Renders DetailedAllowedActivity with pie data for the top ten allowed entities by web
        /// requests. Each slice is that entity's request count as a percentage of the allowed
        /// total, and whatever the ten do not cover becomes an Others slice.
        /// </summary>
        private ActionResult GetActivityGridForAllowedOnly(ActivityData data)
        {
            var dateRange = DateTimeHelper.GetDateRange(HttpContext).ToServicesDateRange();
            var timeScale = this.ConvertTimeScale(data.TimeScale);
            var filter = this.ConvertActivityFilter(data, true);
            var pageInfo = new PageInfo { Page = 1, PageSize = 10 };
            filter.DateRange = dateRange;
            filter.TimeScale = timeScale;
            filter.PageInfo = pageInfo;
            filter.SortColumn = SortColumn.WebRequests;
            filter.SortOrder = SortOrder.Descending;
            var activityStatistics = ActivityDataProvider.GetActivityStatistics(filter, true);

            // Example: a total of 1000 with top rows of 400, 300 and 200 requests gives 40, 30 and
            // 20, a subTotal of 90 and an Others slice of 10. Multiplying by 1f first makes the
            // division floating-point, so 1 of 3 gives about 33.3 rather than 0.
            var total = ActivityDataProvider.GetActivityNuggetsRequestCount(filter, true);
            float subTotal = 0;
            // subTotal is accumulated inside the Select, so it is correct only after ToList has
            // run the projection; the Others check must stay after that call.
            var chData = activityStatistics.Select(s => {
                var percentage = s.RequestCount * 1f / total * 100;
                subTotal += percentage;
                return new KeyValuePair<string, float>(s.Name, percentage);
            }).ToList();
            // No Others slice is added once the slices reach or pass 100.
            if (subTotal < 100)
            {
                chData.Add(new KeyValuePair<string, float>("Others", 100 - subTotal));
            }

            ViewBag.ChartData = chData;
            return PartialView("DetailedAllowedActivity", data);
        }

        /// <summary>
        /// Uses the same pie layout for filtered breakdowns, but each slice takes the provider's
        /// BreachedPercentage directly instead of dividing by a total. Rows are the top ten by
        /// policy count, and the breakdown kind comes from Helpers.Converter.ToBlockedInfo.
        /// </summary>
        private ActionResult GetActivityGridForFilteredOnly(ActivityData data)
        {
            var dateRange = DateTimeHelper.GetDateRange(HttpContext).ToServicesDateRange();
            var timeScale = this.ConvertTimeScale(data.TimeScale);
            var filter = this.ConvertActivityFilter(data);
            var pageInfo = new PageInfo { Page = 1, PageSize = 10 };
            filter.DateRange = dateRange;
            filter.PageInfo = pageInfo;
            filter.SortColumn = SortColumn.PoliciesCount;
            filter.SortOrder = SortOrder.Descending;
            var blockedInfoType = Helpers.Converter.ToBlockedInfo(data);
            var filteredActivityStatistics = ActivityDataProvider.GetFilteredActivityStatistics(filter, blockedInfoType);

            float subTotal = 0;
            var chData = filteredActivityStatistics.Select(s =>
            {
                var percentage = (float)s.BreachedPercentage;
                subTotal += percentage;
                return new KeyValuePair<string, float>(s.Name, percentage);
            }).ToList();
            if (subTotal < 100)
            {
                chData.Add(new KeyValuePair<string, float>("Others", 100 - subTotal));
            }

            ViewBag.ChartData = chData;
            return PartialView("DetailedFilteredActivity", data);
        }

        /// <summary>
        /// Fills ViewBag.ChartData with pie slices for the top ten search statistics, using each
        /// row's Percentage plus an Others slice for the rest. It renders nothing itself; its
        /// callers then render DetailedSearchTerms.
        /// </summary>
        private void LoadSearchChartData(ActivityData data)
        {
            var dateRange = DateTimeHelper.GetDateRange(HttpContext).ToServicesDateRange();
            var timeScale = this.ConvertTimeScale(data.TimeScale);
            var filter = this.ConvertActivityFilter(data);
            var pageInfo = new PageInfo { Page = 1, PageSize = 10 };
            filter.DateRange = dateRange;
            filter.PageInfo = pageInfo;
            filter.SortColumn = SortColumn.SearchTerm;
            filter.SortOrder = SortOrder.Descending;
            var searchStatistics = SearchTermsDataProvider.GetSearchStatistics(filter);

            float subTotal = 0;
            var chData = searchStatistics.Select(s =>
            {
                var percentage = (float)s.Percentage;
                subTotal += percentage;
                return new KeyValuePair<string, float>(s.Name, percentage);
            }).ToList();
            if (subTotal < 100)
            {
                chData.Add(new KeyValuePair<string, float>("Others", 100 - subTotal));
            }

            ViewBag.ChartData = chData;
        }

        /// <summary>
        /// Maps the UI time scale to the service enum member of the same name; any value outside
        /// Hour, Day, Week and Month falls back to Day.
        /// </summary>
        private TimeScale ConvertTimeScale(LANDETRO.WebMonitor.UI.Models.TimeScale option)
        {
            var result = TimeScale.Day;
            switch (option)
            {
                case LANDETRO.WebMonitor.UI.Models.TimeScale.Hour:
                    result = TimeScale.Hour;
                    break;
                case LANDETRO.WebMonitor.UI.Models.TimeScale.Day:
                    result = TimeScale.Day;
                    break;
                case LANDETRO.WebMonitor.UI.Models.TimeScale.Week:
                    result = TimeScale.Week;
                    break;
                case LANDETRO.WebMonitor.UI.Models.TimeScale.Month:
                    result = TimeScale.Month;
                    break;
            }

            return result;
        }

        /// <summary>
        /// Translates a Telerik sort member name from the statistics, search and search log grids
        /// into a service sort column. Unknown names fall back to WebRequests. Name maps to Default
        /// on every grid type, and Count and Percentage both sort by SearchTerm.
        /// </summary>
        private SortColumn GetSortColumn(string columnName, GridType gridType)
        {
            var result = SortColumn.WebRequests;
            switch (columnName)
            {
                case "Name":
                    if (gridType == GridType.SearchTerms || gridType == GridType.Users || gridType == GridType.SearchEngines)
                    {
                        result = SortColumn.Default;
                    }
                    else
                    {
                        result = SortColumn.Default;
                    }
                    break;
                case "SurfTime":
                    result = SortColumn.SurfTime;
                    break;
                case "WebRequests":
                    result = SortColumn.WebRequests;
                    break;
                case "Filtered":
                case "FilteredPercentage":
                    result = SortColumn.FilteredCount;
                    break;
                // The Users tab sorts EntityCount by UsersCount, and any other tab by SitesCount.
                case "EntityCount":
                    if (gridType == GridType.Users)
                    {
                        result = SortColumn.UsersCount;
                    }
                    else
                    {
                        result = SortColumn.SitesCount;
                    }
                    break;
                case "AverageTime":
                    result = SortColumn.AvgTime;
                    break;
                case "Breached":
                    result = SortColumn.FilteredCount;
                    break;
                case "Count":
                case "Percentage":
                    result = SortColumn.SearchTerm;
                    break;
                case "Time":
                    result = SortColumn.Time;
                    break;
                case "User":
                    result = SortColumn.UserName;
                    break;
                case "SearchEngine":
                    result = SortColumn.SearchEngineName;
                    break;
                case "SearchTerm":
                    result = SortColumn.SearchTermName;
                    break;
            }
            return result;
        }

        /// <summary>
        /// Translates sort member names from the filtered and policy breakdown grids. Unknown names
        /// fall back to PoliciesCount, as do all three breach columns. Each count/percentage pair
        /// for policies and users maps to a single sort column, so both columns of a pair give the
        /// same order.
        /// </summary>
        private SortColumn GetFilteredSortColumn(string columnName, ActivityData data)
        {
            var result = SortColumn.PoliciesCount;
            switch (columnName)
            {
                // On the Policies tab, Name is the breakdown key and follows the activity type; a
                // non-filtered type keeps the PoliciesCount fallback. On other tabs, Name sorts by
                // policy name.
                case "Name":
                    if (data.GridType == GridType.Policies)
                    {
                        switch (data.ActivityType)
                        {
                            case ActivityType.FilteredOnlyByPolicy:
                                result = SortColumn.ActivityPolicyName;
                                break;
                            case ActivityType.FilteredOnlyByAction:
                                result = SortColumn.ActivityPolicyAction;
                                break;
                            case ActivityType.FilteredOnlyByType:
                                result = SortColumn.FilteredType;
                                break;
                        }
                    }
                    else
                    {
                        result = SortColumn.ActivityPolicyName;
                    }
                    break;
                case "BreachedPercentage":
                case "BreachedCount":
                case "Breached":
                    result = SortColumn.PoliciesCount;
                    break;
                case "Blocked":
                    result = SortColumn.Blocked;
                    break;
                case "Limited":
                    result = SortColumn.Limited;
                    break;
                case "Warned":
                    result = SortColumn.Warned;
                    break;
                case "Security":
                    result = SortColumn.FilteredSecurity;
                    break;
                case "Filter":
                    result = SortColumn.FilteredFilter;
                    break;
                case "Download":
                    result = SortColumn.FilteredDownload;
                    break;
                case "Action":
                    result = SortColumn.ActivityPolicyAction;
                    break;
                case "Type":
                    result = SortColumn.ActivityPolicyType;
                    break;
                case "PoliciesCount":
                case "PoliciesPercentage":
                    result = SortColumn.FilteredByPolicyPoliciesCount;
                    break;
                case "UsersCount":
                case "UsersPercentage":
                    result = SortColumn.FilteredByPolicyUsersCount;
                    break;
            }
            return result;
        }

        /// <summary>
        /// Sort mapping for the raw request log. Unknown names fall back to Time, WebRequest sorts
        /// by Default, and both Action and PolicyActionNameType sort by FilteredAction.
        /// </summary>
        private SortColumn GetEventLogSortColumn(string columnName, ActivityData data)
        {
            var result = SortColumn.Time;
            switch (columnName)
            {
                case "WebRequest":
                    result = SortColumn.Default;
                    break;
                case "Time":
                    result = SortColumn.Time;
                    break;
                case "User":
                    result = SortColumn.UserName;
                    break;
                case "IP":
                    result = SortColumn.RequestIP;
                    break;
                case "Action":
                    result = SortColumn.FilteredAction;
                    break;
                case "ReputationIndex":
                    result = SortColumn.FilteredReputationIndex;
                    break;
                case "PolicyActionNameType":
                    result = SortColumn.FilteredAction;
                    break;
            }
            return result;
        }

        /// <summary>
        /// Sort mapping for the filtered request log. Unknown names fall back to FilteredTimestamp,
        /// and URL and WebRequest both map to ActivityPolicyName. The action column follows the
        /// breakdown; for an activity type outside the filtered three it keeps the timestamp
        /// fallback.
        /// </summary>
        private SortColumn GetFilteredEventLogSortColumn(string columnName, ActivityData data)
        {
            var result = SortColumn.FilteredTimestamp;
            switch (columnName)
            {
                case "URL":
                    result = SortColumn.ActivityPolicyName;
                    break;
                case "Time":
                    result = SortColumn.FilteredTimestamp;
                    break;
                case "User":
                    result = SortColumn.FilteredRequestUserName;
                    break;
                case "IP":
                    result = SortColumn.FilteredRequestIP;
                    break;
                case "WebRequest":
                    result = SortColumn.ActivityPolicyName;
                    break;
                case "PolicyActionNameType":
                    switch (data.ActivityType)
                    {
                        case ActivityType.FilteredOnlyByPolicy:
                            result = SortColumn.PolicyName;
                            break;
                        case ActivityType.FilteredOnlyByAction:
                            result = SortColumn.ActivityPolicyAction;
                            break;
                        case ActivityType.FilteredOnlyByType:
                            result = SortColumn.FilteredType;
                            break;
                    }
                    break;
            }
            return result;
        }

        /// <summary>
        /// Builds the service filter used by every query in this controller from the posted
        /// ActivityData. It copies the entity IDs unchanged, zero included, the search text as
        /// Name, and the result of HttpContext.CanViewDataFor for the current request. Callers then
        /// set date range, paging, sort and time scale themselves.
        /// </summary>
        private Filter ConvertActivityFilter(ActivityData activityData, bool allowedOnly = false)
        {
            var filter = new Filter()
            {
                CategoryId = activityData.CategoryID,
                DomainId = activityData.DomainID,
                Name = activityData.SearchText,
                SiteId = activityData.SiteID,
                UserId = activityData.UserID,
                PolicyId = activityData.PolicyID,
                SearchTermId = activityData.SearchTermID,
                SearchEngineId = activityData.SearchEngineID,
                ViewDataForUsers = HttpContext.CanViewDataFor(AuthorizationService)
            };
            // UI policy actions are translated to the integer IDs of RequestAction; any value not
            // listed, an unset one included, becomes 0.
            switch (activityData.PolicyAction)
            {
                case PolicyAction.Blocked:
                    filter.PolicyActionId = (int)RequestAction.Blocked;
                    break;
                case PolicyAction.Limited:
                    filter.PolicyActionId = (int)RequestAction.Limited;
                    break;
                case PolicyAction.Warned:
                    filter.PolicyActionId = (int)RequestAction.Warned;
                    break;
                case PolicyAction.WarnedAndContinue:
                    filter.PolicyActionId = (int)RequestAction.WarnedAndContinue;
                    break;
                default:
                    filter.PolicyActionId = 0;
                    break;
            }
            // Policy types are translated the same way to the service PolicyType IDs, with 0 for
            // anything not listed.
            switch (activityData.PolicyType)
            {
                case PolicyType.Filter:
                    filter.PolicyTypeId = (int)LANDETRO.WebMonitor.UI.Services.Models.PolicyType.Filter;
                    break;
                case PolicyType.Security:
                    filter.PolicyTypeId = (int)LANDETRO.WebMonitor.UI.Services.Models.PolicyType.Security;
                    break;
                case PolicyType.Download:
                    filter.PolicyTypeId = (int)LANDETRO.WebMonitor.UI.Services.Models.PolicyType.Download;
                    break;
                default:
                    filter.PolicyTypeId = 0;
                    break;
            }
            
            // The grid tab sets the entity kind the query groups by. Websites splits into domain
            // or site by sub-index, and Policies picks action, policy name or type from the
            // activity type. Both event log tabs use Entity, and tabs not listed, such as Default,
            // leave Type at the Filter's default.
            switch (activityData.GridType)
            {
                case GridType.Categories:
                    filter.Type = FilterType.Category;
                    break;
                case GridType.EventLog:
                    filter.Type = FilterType.Entity;
                    break;
                case GridType.Users:
                    filter.Type = FilterType.User;
                    break;
                case GridType.Websites:
                    if (activityData.GridSubIndex == GridSubIndex.First)
                    {
                        filter.Type = FilterType.Domain;
                    }
                    else
                    {
                        filter.Type = FilterType.Site;
                    }
                    break;
                case GridType.Policies:
                    switch (activityData.ActivityType)
                    {
                        case ActivityType.FilteredOnlyByAction:
                            filter.Type = FilterType.ActivityPolicyAction;
                            break;
                        case ActivityType.FilteredOnlyByPolicy:
                            filter.Type = FilterType.ActivityPolicyName;
                            break;
                        case ActivityType.FilteredOnlyByType:
                            filter.Type = FilterType.ActivityPolicyType;
                            break;
                    }
                    break;
                case GridType.SearchTerms:
                    filter.Type = FilterType.SearchTermName;
                    break;
                case GridType.SearchEngines:
                    filter.Type = FilterType.SearchEngineName;
                    break;
                case GridType.SearchEventLog:
                    filter.Type = FilterType.Entity;
                    break;
            }
            
            return filter;
        }
    }
}
