/*
 * Serves the secured-activity dashboard, which covers blocked, warned and security hits, over the
 * date range and drill-down selection the page holds. Index saves the date range into the
 * HttpContext, and every later partial or grid action reads it back with GetDateRange, together
 * with the page data that UpdatePageData records. Each data action turns the posted ActivityData
 * into a services Filter through ConvertActivityFilter or ConvertSecurityFilter, then adds date
 * range, paging and sort, and queries ActivityDataProvider or SecurityDataProvider. The results
 * become nugget cards, chart series, pie slices or Telerik grid pages. GetDetailedVirusActivity
 * passes the top virus statistics to SecurityGrid through TempData, and the grid actions keep the
 * chosen page size in Session.
 */
namespace LANDETRO.WebMonitor.UI.Areas.Dashboard.Controllers
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Web.Mvc;
    using Models;
    using Common;
    using Helpers;
    using Resources;
    using Services.Models;
    using UI.Models;
    using Telerik.Web.Mvc;
    using Infrastructure;
    using System.Collections;
    using Services.DataProvider;
    using Filter = Services.Models.Filter;
    using PageType = LANDETRO.WebMonitor.UI.Models.PageType;
    using PolicyType = LANDETRO.WebMonitor.UI.Areas.Dashboard.Models.PolicyType;
    using TimeScale = Services.Models.TimeScale;

    /// <summary>
    /// Every action needs dashboard view rights through the attribute. The providers,
    /// AuthorizationService and GeneralSettingsService used below are not declared here, so they
    /// come from DashboardControllerBase.
    /// </summary>
    [ViewDashboardAuthorize]
    public class SecuredActivityController : DashboardControllerBase
    {
        /// <summary>
        /// Full page entry point that the partial actions build on. It stores the posted range so
        /// the later requests can read it, records the page data, and turns each selected ID into a
        /// display name for the page header. An ID of 0 means that dimension is not selected, so no
        /// name lookup is made for it.
        /// </summary>
        public ActionResult Index(JSDateRange jsDateRange, ActivityData data)
        {
            HttpContext.SetDateRange(jsDateRange);
            HttpContext.UpdatePageData(data, PageType.SecuredActivity);

            // Each block below follows the same rule: a nonzero ID is looked up and put in
            // ViewBag, and a zero ID leaves that ViewBag entry unset for the view to test.
            if (data.PolicyID != 0)
            {
                ViewBag.PolicyName = ActivityDataProvider.GetPolicyName(data.PolicyID);
            }

            if (data.VirusID != 0)
            {
                ViewBag.VirusName = SecurityDataProvider.GetVirusName(data.VirusID);
            }

            if (data.WebCategoryID != 0)
            {
                ViewBag.CategoryName = ActivityDataProvider.GetCategoryName(data.WebCategoryID);
            }

            if (data.AppCategoryID != 0)
            {
                ViewBag.AppCategoryName = ActivityDataProvider.GetAppCategoryName(data.AppCategoryID);
            }

            if (data.DomainID != 0)
            {
                ViewBag.DomainName = ActivityDataProvider.GetDomainName(data.DomainID);
            }

            if (data.SiteID != 0)
            {
                ViewBag.SiteName = ActivityDataProvider.GetSiteName(data.SiteID);
            }

            if (data.UserID != 0)
            {
                ViewBag.UserName = ActivityDataProvider.GetUserName(data.UserID);
            }

            if (data.ApplicationID != 0)
            {
                ViewBag.ApplicationName = ActivityDataProvider.GetApplicationName(data.ApplicationID);
            }

            // SetNoStore sends Cache-Control no-store, so the browser asks again for the page
            // rather than showing a stored copy after the range or selection changes.
            Response.Cache.SetNoStore();
            // The two export rights are checked separately. Scheduling follows the edit-reports
            // permission and exporting follows the view-reports permission, so a user with only
            // view rights can export but not schedule.
            var reportExportOption = new ReportExportOption
            {
                CanCreateSchedule = HttpContext.CanEditReports(this.AuthorizationService),
                CanExport = HttpContext.CanViewReports(this.AuthorizationService)
            };

            ViewBag.ReportExportOption = reportExportOption;
            return View(data);
        }

        /// <summary>
        /// Summary panel above the grids. It dispatches on ActivityType first and then on GridType.
        /// </summary>
        public ActionResult General(ActivityData data)
        {
            HttpContext.UpdatePageData(data, PageType.SecuredActivity);

            ActionResult result = null;
            // Only AllActivity, Websites and Applications are handled. Any other ActivityType,
            // such as the FilteredOnly values used in the event log, leaves result null and
            // nothing is rendered.
            switch (data.ActivityType)
            {
                case ActivityType.AllActivity:
                case ActivityType.Websites:
                case ActivityType.Applications:
                    // The virus grid needs security figures such as infected files and malicious
                    // sites. Every other grid type shares the filtered-activity nuggets and
                    // charts.
                    switch (data.GridType)
                    {
                        case GridType.Viruses:
                            result = this.GetGeneralViewForViruses(data);
                            break;
                        default:
                            result = this.GetGeneralViewForAllSecured(data);
                            break;
                    }
                    
                    break;

            }

            return result;
        }

        /// <summary>
        /// Builds three nugget cards (infected files, malicious sites, top virus) and two time
        /// series from a single GetSecurityNuggets call. The page data is switched to
        /// PageType.Security first, so later requests for this grid read security-page state.
        /// </summary>
        private ActionResult GetGeneralViewForViruses(ActivityData data)
        {
            this.HttpContext.UpdatePageData(data, PageType.Security);

            // Reads the range that Index stored. The services-layer conversion is needed because
            // the Filter carries the services DateRange type.
            var dateRange = HttpContext.GetDateRange().ToServicesDateRange();
            var timeScale = ConvertTimeScale(data.TimeScale);
            var filter = ConvertSecurityFilter(data);
            filter.TimeScale = timeScale;
            filter.DateRange = dateRange;

            var securityNuggets = SecurityDataProvider.GetSecurityNuggets(filter);
            // A null, empty or whitespace-only top virus name is shown as the localised NA text,
            // so the card is never blank.
            securityNuggets.TopVirus = string.IsNullOrWhiteSpace(securityNuggets.TopVirus) ? Resources.NA : securityNuggets.TopVirus;
            var nuggets = new List<NuggetViewModel>();
            // The unit label comes from the resource whose name equals the enum name. For example,
            // TimeScale.Day looks up "Day" and the card reads "Avg 12 / day". GetString returns
            // null when no such resource exists, which is why every use below checks for null and
            // falls back to an empty unit. The averages are cast to long, which drops the
            // fraction, so 12.9 shows as 12.
            string timescale = Resources.ResourceManager.GetString(data.TimeScale.ToString());

            // Add nugget for infected
            nuggets.Add(new NuggetViewModel()
            {
                Name = Resources.InfectedFilesDetected,
                Type = NuggetType.InfectedFiles,
                Value = securityNuggets.InfectedFiles.ToString(),
                Details = string.Format("{0} {1} / {2}", Resources.Avg, ((long)securityNuggets.InfectedFilesAverage).ToString(), timescale != null ? timescale.ToLower() : string.Empty)
            });
            // Add nugget for malicious
            nuggets.Add(new NuggetViewModel()
            {
                Name = Resources.MaliciousSites,
                Type = NuggetType.MaliciousSites,
                Value = securityNuggets.MaliciosSites.ToString(),
                Details = string.Format("{0} {1} / {2}", Resources.Avg, ((long)securityNuggets.MaliciosSitesAverage).ToString(), timescale != null ? timescale.ToLower() : string.Empty)
            });
            // Add nugget for top virus
            nuggets.Add(new NuggetViewModel()
            {
                Name = Resources.TopVirus,
                Type = NuggetType.TopVirus,
                Value = securityNuggets.TopVirus,
                Details = string.Empty
            });

            // The view reads the cards from ViewBag in the order they were added.
            ViewBag.Nuggets = nuggets;

            // Converts each chart key to a millisecond offset for the client chart. Adding the
            // local UTC offset to Constants.JsMinDate and subtracting that sum is the same as
            // shifting the key from local time to UTC and then measuring from JsMinDate. For
            // example, a key at 14:00 local with a +120 minute offset is measured from 12:00. The
            // offset is taken per key from the server time zone, so points on either side of a
            // daylight-saving change each get their own offset.
            ViewBag.TimePoints = securityNuggets.InfectedFilesChartData.Select(bcd =>
                (bcd.Key - Constants.JsMinDate.AddMinutes(TimeZone.CurrentTimeZone.GetUtcOffset(bcd.Key).TotalMinutes)).TotalMilliseconds);
            // The view pairs these values with TimePoints by position. The malicious-sites series
            // is read from its own chart data and is paired by position in the same way.
            ViewBag.InfectedFiles = securityNuggets.InfectedFilesChartData.Select(i => i.Value);
            ViewBag.MaliciousSites = securityNuggets.MaliciosSitesChartData.Select(i => i.Value);

            Response.Cache.SetNoStore();

            // Renders the shared "General" partial, so both summary paths feed one view through
            // ViewBag.
            return PartialView("General", data);
        }

        /// <summary>
        /// Builds five nugget cards from one GetFilteredActivityNuggets call. When the time scale
        /// and range allow it, it also builds one or more chart series grouped according to the
        /// grid type.
        /// </summary>
        private ActionResult GetGeneralViewForAllSecured(ActivityData data)
        {
            var dateRange = HttpContext.GetDateRange().ToServicesDateRange();
            var timeScale = ConvertTimeScale(data.TimeScale);

            var filter = ConvertActivityFilter(data);
            filter.DateRange = dateRange;
            filter.TimeScale = timeScale;
            var filteredActivityNuggets = ActivityDataProvider.GetFilteredActivityNuggets(filter);

            var nuggets = new List<NuggetViewModel>();
            // The same resource lookup as in the virus path. A null result gives an empty unit in
            // every Details string below. In the three "top" cards, placeholder {1} is reused, so
            // the text reads like "40 hits, 5 hits / day, 3 users".
            string timescale = Resources.ResourceManager.GetString(data.TimeScale.ToString());


            // Add nugget for BlockedHits
            nuggets.Add(new NuggetViewModel()
            {
                Name = Resources.Breaches,
                Type = NuggetType.Breaches,
                Value = filteredActivityNuggets.BlockedHits.ToString(),
                Details = string.Format("{0} {1} / {2}", Resources.Avg, filteredActivityNuggets.BlockedHitsAverage, timescale != null ? timescale.ToLower() : string.Empty)
            });
            // Add nugget for WarnedHits
            nuggets.Add(new NuggetViewModel()
            {
                Name = Resources.Warns,
                Type = NuggetType.Warns,
                Value = filteredActivityNuggets.WarnedHits.ToString(),
                Details = string.Format("{0} {1} / {2}", Resources.Avg, filteredActivityNuggets.WarnedHitsAverage, timescale != null ? timescale.ToLower() : string.Empty)
            });
            // Add nugget for TopFilteredCategory
            nuggets.Add(new NuggetViewModel()
            {
                Name = Resources.TopFilteredCategory,
                Type = NuggetType.TopFilteredCategory,
                Value = filteredActivityNuggets.TopFilteredCategory,
                Details = string.Format("{0} {1}, {2} {1} / {3}, {4} {5}",
                    filteredActivityNuggets.TopFilteredCategoryHits,
                    Resources.Hits.ToLower(),
                    filteredActivityNuggets.TopFilteredCategoryHitsAverage,
                    timescale != null ? timescale.ToLower() : string.Empty,
                    filteredActivityNuggets.TopFilteredCategoryUsers,
                    Resources.Users.ToLower())
            });
            // Add nugget for TopAVActivity
            nuggets.Add(new NuggetViewModel()
            {
                Name = Resources.TopAVActivity,
                Type = NuggetType.TopAVActivity,
                Value = filteredActivityNuggets.TopAVActivity,
                Details = string.Format("{0} {1}, {2} {1} / {3}, {4} {5}",
                    filteredActivityNuggets.TopAVActivityHits,
                    Resources.Hits.ToLower(),
                    filteredActivityNuggets.TopAVActivityHitsAverage,
                    timescale != null ? timescale.ToLower() : string.Empty,
                    filteredActivityNuggets.TopAVActivityUsers,
                    Resources.Users.ToLower())
            });
            // Add nugget for TopBlocked
            nuggets.Add(new NuggetViewModel()
            {
                Name =
                    data.ActivityType == ActivityType.AllActivity
                        ? Resources.TopBlockedWebsiteOrApplication
                        : data.ActivityType == ActivityType.Websites ? Resources.TopBlockedWebsite : Resources.TopBlockedApplication,
                Type = NuggetType.TopBlocked,
                Value = filteredActivityNuggets.TopBlockedWebsite,
                Details = string.Format("{0} {1}, {2} {1} / {3}, {4} {5}",
                    filteredActivityNuggets.TopBlockedWebsiteHits,
                    Resources.Hits.ToLower(),
                    filteredActivityNuggets.TopBlockedWebsiteHitsAverage,
                    timescale != null ? timescale.ToLower() : string.Empty,
                    filteredActivityNuggets.TopBlockedWebsiteUsers,
                    Resources.Users.ToLower())
            });

            // The fifth card is titled by ActivityType but always shows the TopBlockedWebsite
            // fields. The title alone tells websites, applications or both apart.
            ViewBag.Nuggets = nuggets;

            // Stays null when the chart is skipped. In that case no TimePoints or series entries
            // are set for the view.
            IEnumerable<FilteredActivityChartData> chartDataPerPolicy = null;
            // Hourly charts are built only when the range is one day or shorter. For example, Hour
            // with a three-day range sets no chart data, while Day, Week or Month with any range
            // does.
            if (filter.TimeScale != TimeScale.Hour || filter.DateRange.TimeSpan <= new TimeSpan(1, 0, 0, 0))
            {
                // The same local-to-UTC millisecond conversion as in the virus summary. It is
                // applied only to the first series' keys, which form the shared time axis.
                Func<ChartData, double> convertToMilliseconds = acd => (acd.Key - Constants.JsMinDate.AddMinutes(TimeZone.CurrentTimeZone.GetUtcOffset(acd.Key).TotalMinutes)).TotalMilliseconds;
                // The grid type picks the grouping. Policies gives one series per policy, Action
                // gives one per policy action, and the entity grids use the per-entity query. A
                // grid type not listed here leaves chartDataPerPolicy null.
                switch (data.GridType)
                { 
                   case GridType.Policies:
                        chartDataPerPolicy = ActivityDataProvider.GetFilteredActivityChartDataByPolicy(filter);
                        break;
                    case GridType.Action:
                        chartDataPerPolicy = ActivityDataProvider.GetFilteredActivityChartDataByPolicyAction(filter);
                        break;
                    case GridType.Users:
                    case GridType.Categories:
                    case GridType.Websites:
                    case GridType.EventLog:
                    case GridType.Applications:
                    case GridType.WebCategories:
                    case GridType.AppCategories:
                    case GridType.WebsitesOrApplications:
                        chartDataPerPolicy = ActivityDataProvider.GetFilteredActivityChartByEntitiy(filter);
                        break;

                }
                // The first series supplies the time axis and the Series1 entries. The view reads
                // the rest by their numbered names.
                ViewBag.TimePoints = chartDataPerPolicy.ElementAt(0).ChartData.Select(convertToMilliseconds);
                ViewBag.Series1Name = chartDataPerPolicy.ElementAt(0).Name;
                ViewBag.Series1Value = chartDataPerPolicy.ElementAt(0).ChartData.Select(i => i.Value);
                // ViewBag and ViewData share one dictionary, so these keys continue the Series1
                // naming. Three series give Series1, Series2 and Series3. Each Count and ElementAt
                // call enumerates the sequence again from its start.
                for (int i = 1; i < chartDataPerPolicy.Count(); i++)
                {
                    ViewData[string.Format("Series{0}Name", i + 1)] = chartDataPerPolicy.ElementAt(i).Name;
                    ViewData[string.Format("Series{0}Value", i + 1)] = chartDataPerPolicy.ElementAt(i).ChartData.Select(s => s.Value);
                }

                
            }

            // Uses the same "General" partial as the virus path, but fills different ViewBag
            // entries.
            return PartialView("General", data);
        }

        /// <summary>
        /// Detail panel wrapper. It copies the global anonymization setting onto the model so the
        /// partial can decide how to show user-identifying columns.
        /// </summary>
        public ActionResult DetailedSecuredActivity(ActivityData data)
        {
            HttpContext.UpdatePageData(data, PageType.SecuredActivity);

            Response.Cache.SetNoStore();
            data.IsAnonymizationEnabled = this.GeneralSettingsService.GetSettingsOptions().AnonymizationEnabled;
            return PartialView(data);
        }

        /// <summary>
        /// Chooses the grid or chart partial for the selected grid type. A posted page size is kept
        /// in Session for the grid partials. Grid types without a case leave result null.
        /// </summary>
        public ActionResult ActivityGrid(ActivityData data, int? pageSize)
        {
            this.HttpContext.UpdatePageData(data, PageType.SecuredActivity);
            ActionResult result = null;
            if (pageSize.HasValue)
            {
                // The page size is stored only when the request carries one, so a request without
                // it keeps the earlier session value.
                Session["PageSize"] = pageSize.Value;
            }
            switch (data.GridType)
            {
                // Policies and Action render the same partial. The grid type carried in the model
                // decides the row shape in GetActivityPolicyItems.
                case GridType.Policies:
                    result = PartialView("SecuredActivityPoliciesGrid", data);
                    break;
                case GridType.Action:
                    result = PartialView("SecuredActivityPoliciesGrid", data);
                    break;
                case GridType.AppCategories:
                    result = this.GetActivityGrid(data, Resources.AppCategory, Resources.Users);
                    break;
                case GridType.WebCategories:
                    result = this.GetActivityGrid(data, Resources.SiteCategory, Resources.Users);
                    break;
                case GridType.Categories:
                    result = this.GetActivityGrid(data, Resources.SiteCategory + '/' + Resources.AppCategory, Resources.Users);
                    break;
                case GridType.Websites:
                    result = this.GetActivityGrid(data, Resources.Site, Resources.Users);
                    break;
                case GridType.Applications:
                    result = this.GetActivityGrid(data, Resources.ApplicationName, Resources.Users);
                    break;
                case GridType.WebsitesOrApplications:
                    result = this.GetActivityGrid(data, Resources.Site + '/' + Resources.ApplicationName, Resources.Users);
                    break;
                case GridType.Users:
                    result = this.GetActivityGrid(data, Resources.User, Resources.Websites);
                    break;
                // This path also puts the top virus statistics in TempData for the SecurityGrid
                // request that follows.
                case GridType.Viruses:
                    result = GetDetailedVirusActivity(data);
                    break;
                case GridType.EventLog:
                    result = PartialView("SecuredActivityEventLog", data);
                    break;

            }
            Response.Cache.SetNoStore();
            return result;
        }

        /// <summary>
        /// Builds the top-10 virus pie chart. It fetches the first page of ten security statistics
        /// by descending count, expresses each as a percentage of the total security hits, and adds
        /// an Others slice for the remainder.
        /// </summary>
        private ActionResult GetDetailedVirusActivity(ActivityData data)
        {
            this.HttpContext.UpdatePageData(data, PageType.Security);

            var dateRange = HttpContext.GetDateRange().ToServicesDateRange();

            var pageInfo = new PageInfo { Page = 1, PageSize = 10 };
            // The only caller in this class reaches this method for GridType.Viruses, so the
            // count-based sort column is the one used.
            var sortColumn = data.GridType == GridType.Viruses ? SortColumn.SecurityBreachedCount : SortColumn.SecurityBreached;

            var filter = ConvertSecurityFilter(data);
            filter.DateRange = dateRange;
            filter.PageInfo = pageInfo;
            filter.SortColumn = sortColumn;
            filter.SortOrder = SortOrder.Descending;
            var statistics = SecurityDataProvider.GetSecurityStatistics(filter);
            // TempData lasts into the next request. SecurityGrid reads it there to mark these IDs
            // as the charted top entries.
            this.TempData["SecurityStatistics"] = statistics;
            var total = SecurityDataProvider.GetTotalSecurityHits(filter);
            List<KeyValuePair<string, float>> dataList = null;
            // Each slice is its share of all hits. For example, with 200 total hits and statistics
            // of 50 and 30, the slices are 25 and 15.
            dataList =
                statistics.Select(c => new KeyValuePair<string, float>(
                    c.Name,
                    c.Breached * 100f / total)).ToList();
            // With the slices above summing to 40, an Others slice of 60 is added. When the listed
            // entries already reach 100, no Others slice is shown.
            if (dataList.Sum(c => c.Value) < 100)
            {
                dataList.Add(new KeyValuePair<string, float>(Resources.Others, 100 - dataList.Sum(c => c.Value)));
            }
            ViewBag.ChartName = Resources.Top10Virus;
            ViewBag.ChartData = dataList;
            return PartialView("DetailedSecuredVirusActivity", data);
        }

        /// <summary>
        /// Builds the model for the security grid partial. It holds a copy of the page data, the
        /// IDs of the charted top entries, and the first column's header text.
        /// </summary>
        public ActionResult SecurityGrid(ActivityData data, int? pageSize)
        {
            this.HttpContext.UpdatePageData(data, PageType.Security);

            if (pageSize.HasValue)
            {
                // Boxing a non-null int? stores a plain int, so Session holds the same type as the
                // value ActivityGrid stores.
                Session["PageSize"] = pageSize;
            }

            // Reading TempData marks the entry for removal at the end of this request. Writing it
            // back keeps it for a following grid request, such as a re-render. When it is missing,
            // the cast gives null and TopIDList becomes empty.
            var securityStatistics = (IEnumerable<SecurityStatistic>)this.TempData["SecurityStatistics"];
            this.TempData["SecurityStatistics"] = securityStatistics;
            var securityData = new SecurityGridData
            {
                // The grid keeps the page's values as security page data (a copy of the activity data).
                SecurityData = Newtonsoft.Json.JsonConvert.DeserializeObject<SecurityData>(Newtonsoft.Json.JsonConvert.SerializeObject(data)),
                TopIDList = (securityStatistics ?? Enumerable.Empty<SecurityStatistic>()).Select(c => c.Id)
            };
            // The header text follows the grid type. The Websites grid shows domains on its first
            // sub-index and sites otherwise, which matches how ConvertSecurityFilter picks Domains
            // or Websites. Other grid types leave ColumnName unset.
            switch (data.GridType)
            {
                case GridType.Viruses:
                    securityData.ColumnName = Resources.Virus;
                    break;
                case GridType.Policies:
                    securityData.ColumnName = Resources.Policy;
                    break;
                case GridType.Categories:
                    securityData.ColumnName = Resources.Category;
                    break;
                case GridType.Users:
                    securityData.ColumnName = Resources.User;
                    break;
                case GridType.Websites:
                    if (data.GridSubIndex == GridSubIndex.First)
                    {
                        securityData.ColumnName = Resources.Domain;
                    }
                    else
                    {
                        securityData.ColumnName = Resources.Site;
                    }
                    break;
            }

            Response.Cache.SetNoStore();

            return PartialView(securityData);
        }

        /// <summary>
        /// Telerik custom-binding endpoint. The grid does not page or sort the data itself: it
        /// posts page, size and sort in GridCommand, and this action returns only that page plus
        /// the full row count for the pager.
        /// </summary>
        [GridAction(EnableCustomBinding = true)]
        public ActionResult GetSecuredActivityItems(GridCommand command, ActivityData data)
        {

            var dateRange = HttpContext.GetDateRange().ToServicesDateRange();
            var pageInfo = new PageInfo { Page = command.Page, PageSize = command.PageSize };
            var sortColumn = SortColumn.FilteredBreachedCount;
            var sortOrder = SortOrder.Descending;
            // Only the first sort descriptor is used. Without one, rows are ordered by filtered
            // breach count, descending.
            if (command.SortDescriptors.Any())
            {
                GetSortColumn(command.SortDescriptors[0].Member, data.GridType);
                sortColumn = GetFilteredSortColumn(command.SortDescriptors[0].Member, data);
                sortOrder = SortingHelper.GetSortOrder(command.SortDescriptors[0].SortDirection);
            }

            // One-based running row number across pages. Page 3 with size 10 starts at 21.
            int startIndex = ((command.Page - 1) * command.PageSize) + 1;
            IEnumerable items = null;
            Filter activityFilter = null;
            int total = 0;

            activityFilter = ConvertActivityFilter(data);
            activityFilter.DateRange = dateRange;
            activityFilter.PageInfo = pageInfo;
            activityFilter.SortColumn = sortColumn;
            activityFilter.SortOrder = sortOrder;
            // The activity type becomes the main grouping for the statistics query.
            // BlockedInfoType.NotSpecified is passed because this grid does not narrow by a
            // blocked-info category.
            var mainGroupingType = ConvertSecuredActivityType(data.ActivityType);
            var statistics = ActivityDataProvider.GetFilteredActivityStatistics(activityFilter, mainGroupingType, BlockedInfoType.NotSpecified);

            var securityFilter = ConvertSecurityFilter(data);
            securityFilter.DateRange = dateRange;
            securityFilter.PageInfo = pageInfo;
            securityFilter.SortColumn = SortColumn.SecurityBreached;
            securityFilter.SortOrder = sortOrder;
            // Select is deferred, so the rows are built when the grid model is serialised. Each
            // row's index is startIndex plus its position on the page. Percentages use two
            // decimals in the current culture, so 12.345 shows as "12.35 %".
            items = statistics.Select((u, i) =>
              {
                  return new ActivityEntityViewModel
                  {
                      Index = startIndex + i,
                      ID = u.Id,
                      Name = u.Name,
                      IsApplication = u.IsApplication,
                      Breached = u.Breached,
                      BreachedPercentage = string.Format("{0:0.00} %", u.BreachedPercentage),
                      Malicious = u.Malicious,
                      Infected = u.Infected,
                  };
              });

            // A separate count query over the same filter gives the pager its total, because the
            // statistics call returns one page only.
            total = ActivityDataProvider.GetFilteredCount(activityFilter);



            var gridModel = new GridModel
{
    Data = items,
    Total = total
};

            Response.Cache.SetNoStore();

            return PartialView(gridModel);
        }

        /// <summary>
        /// Renders the entity grid with header texts that fit the grid type. It also sets
        /// ViewBag.TopIDList to the IDs of the top ten entries by AV total breached, so the view
        /// can mark them.
        /// </summary>
        public ActionResult SecuredActivityEntityGrid(ActivityData data, int? pageSize)
        {
            this.HttpContext.UpdatePageData(data, PageType.SecuredActivity);
            if (pageSize.HasValue)
            {
                this.Session["PageSize"] = pageSize;
            }
            ActionResult result = null;
            // The last column header is Users for most grids and Websites for the Users grid. Grid
            // types without a case leave result null.
            ActivityGridData gridData = new ActivityGridData();
            gridData.ActivityData = data;
            switch (data.GridType)
            {
                case GridType.AppCategories:
                    gridData.FirstColumnName = Resources.AppCategory;
                    gridData.LastColumnNane = Resources.Users;
                    result = this.PartialView("SecuredActivityGrid", gridData);
                    break;
                case GridType.WebCategories:
                    gridData.FirstColumnName = Resources.SiteCategory;
                    gridData.LastColumnNane = Resources.Users;
                    result = this.PartialView("SecuredActivityGrid", gridData);
                    break;
                case GridType.Categories:
                    gridData.FirstColumnName = Resources.Category;
                    gridData.LastColumnNane = Resources.Users;
                    result = this.PartialView("SecuredActivityGrid", gridData);
                    break;
                case GridType.Users:
                    gridData.FirstColumnName = Resources.User;
                    gridData.LastColumnNane = Resources.Websites;
                    result = this.PartialView("SecuredActivityGrid", gridData);
                    break;
                case GridType.Websites:
                    gridData.FirstColumnName = Resources.Site;
                    gridData.LastColumnNane = Resources.Users;
                    result = this.PartialView("SecuredActivityGrid", gridData);
                    break;
                case GridType.Applications:
                    gridData.FirstColumnName = Resources.ApplicationName;
                    gridData.LastColumnNane = Resources.Users;
                    result = this.PartialView("SecuredActivityGrid", gridData);
                    break;
                case GridType.WebsitesOrApplications:
                    gridData.FirstColumnName = Resources.Site + '/' + Resources.ApplicationName;
                    gridData.LastColumnNane = Resources.Users;
                    result = this.PartialView("SecuredActivityGrid", gridData);
                    break;
            }


            var dateRange = HttpContext.GetDateRange().ToServicesDateRange();
            var timeScale = ConvertTimeScale(data.TimeScale);

            var filter = ConvertActivityFilter(data);
            // Only the first ten rows are requested, which is the same top-ten cut as the charts.
            var pageInfo = new PageInfo { Page = 1, PageSize = 10 };

            filter.DateRange = dateRange;
            filter.PageInfo = pageInfo;
            filter.SortColumn = SortColumn.AvTotalBreached;
            filter.SortOrder = SortOrder.Descending;
            var mainGroupingType = ConvertSecuredActivityType(data.ActivityType);

            // ToList runs the query once, here, and hands the view a fixed list. The ViewBag write
            // after the partial result was created still reaches the view, because the result
            // shares this controller's ViewData.
            var summary = ActivityDataProvider.GetActivityStatistics(filter, mainGroupingType, false).Select(s => s.Id);
            var TopIDList = summary.ToList();
            ViewBag.TopIDList = TopIDList;
            return result;
        }

        /// <summary>
        /// Custom-binding endpoint for virus and security rows. It uses the same paging, index and
        /// first-descriptor sorting rules as GetSecuredActivityItems, with a security breached
        /// count as the default sort.
        /// </summary>
        [GridAction(EnableCustomBinding = true)]
        public ActionResult GetSecuredVirusItems(GridCommand command, ActivityData data)
        {
            var dateRange = HttpContext.GetDateRange().ToServicesDateRange();
            var pageInfo = new PageInfo { Page = command.Page, PageSize = command.PageSize };
            var sortColumn = SortColumn.SecurityBreached;
            var sortOrder = SortOrder.Descending;
            if (command.SortDescriptors.Any())
            {
                sortColumn = GetVirusSortColumn(command.SortDescriptors[0].Member, data.GridType);
                sortOrder = SortingHelper.GetSortOrder(command.SortDescriptors[0].SortDirection);
            }

            int startIndex = ((command.Page - 1) * command.PageSize) + 1;

            var filter = ConvertSecurityFilter(data);
            filter.DateRange = dateRange;
            filter.PageInfo = pageInfo;
            filter.SortColumn = sortColumn;
            filter.SortOrder = sortOrder;
            var statistics = SecurityDataProvider.GetSecurityStatistics(filter);
            // The total security hits are used only as the base for the per-row percentages.
            var total = SecurityDataProvider.GetTotalSecurityHits(filter);

            // Each row's percentage is its share of all hits. For example, 25 breaches out of 400
            // total gives "6.25 %".
            var securityStatistics = statistics.Select((u, i) => new SecurityGridViewModel()
            {
                Index = startIndex + i,
                ID = u.Id,
                Name = u.Name,
                Breached = u.Breached,
                BreachedPercentage = string.Format("{0:0.00} %", (u.Breached * 100) / (double)total),
                Infected = u.Infected,
                Malicious = u.Malicious,
                Users = u.Users
            });

            // The pager total comes from a separate GetCount call, which counts rows rather than
            // hits.
            var gridModel = new GridModel
            {
                Data = securityStatistics,
                Total = SecurityDataProvider.GetCount(filter)
            };
            Response.Cache.SetNoStore();

            return PartialView(gridModel);
        }

        /// <summary>
        /// Rows for the Policies and Action grids. It passes the blocked-info category derived from
        /// the page data and then shapes the rows by grid type.
        /// </summary>
        [GridAction(EnableCustomBinding = true)]
        public ActionResult GetActivityPolicyItems(GridCommand command, ActivityData data)
        {
            

            // Stays null for any grid type other than Policies or Action, in which case the grid
            // gets no rows.
            var activitiesEnumerable = ((IEnumerable<ActivityPolicyViewModel>)null);
            var dateRange = HttpContext.GetDateRange().ToServicesDateRange();
            var pageInfo = new PageInfo { Page = command.Page, PageSize = command.PageSize };
            var sortColumn = SortColumn.FilteredBreachedCount;
            var sortOrder = SortOrder.Descending;
            if (command.SortDescriptors.Any())
            {
                sortColumn = GetFilteredSortColumn(command.SortDescriptors[0].Member, data);
                sortOrder = SortingHelper.GetSortOrder(command.SortDescriptors[0].SortDirection);
            }

            var filter = ConvertActivityFilter(data);
            filter.DateRange = dateRange;
            filter.PageInfo = pageInfo;
            filter.SortColumn = sortColumn;
            filter.SortOrder = sortOrder;

            int startIndex = ((command.Page - 1) * command.PageSize) + 1;

            var blockedInfoType = Converter.ToBlockedInfo(data);
            var mainGroupingType = ConvertSecuredActivityType(data.ActivityType);
            var statistics = ActivityDataProvider.GetFilteredActivityStatistics(filter, mainGroupingType, blockedInfoType);

            switch (data.GridType)
            {
                case GridType.Policies:
                    activitiesEnumerable = statistics.Select((u, i) => new ActivityPolicyViewModel
                    {
                        Index = startIndex + i,
                        ID = u.Id,
                        Name = u.Name,
                        BreachedCount = u.Breached,
                        BreachedPercentage = string.Format("{0:0.00} %", u.BreachedPercentage),
                        Action = u.Action.ToString(),
                        UsersCount = u.Users,
                        UsersPercentage = string.Format("{0:0.00} %", u.UsersPercentage)
                    });
                    break;

                case GridType.Action:

                    // Sorting the Action grid by name or action reorders by name in memory. Only
                    // the rows this call returned are reordered, and each gets its index after the
                    // reorder.
                    if (filter.SortColumn == SortColumn.FilteredActionType)
                    {
                        statistics = filter.SortOrder == SortOrder.Ascending ? statistics.OrderBy(s => s.Name) : statistics.OrderByDescending(s => s.Name);
                    }

                    // A name equal to "WarnedAndContinue", in any letter case, is shown with its
                    // localised text. Every other action name is shown unchanged.
                    activitiesEnumerable = statistics.Select((u, i) => new ActivityPolicyViewModel
                    {
                        BreachedCount = u.Breached,
                        BreachedPercentage = string.Format("{0:0.00} %", u.BreachedPercentage),
                        ID = u.Id,
                        Index = startIndex + i,
                        Name = u.Name,
                        PrettyName = u.Name.Equals("WarnedAndContinue", StringComparison.InvariantCultureIgnoreCase) ? Resources.WarnedAndContinue : u.Name,
                        PoliciesCount = u.Policies,
                        PoliciesPercentage = string.Format("{0:0.00} %", u.PoliciesPercentage),
                        UsersCount = u.Users,
                        UsersPercentage = string.Format("{0:0.00} %", u.UsersPercentage)
                    });
                    break;
            }

            // The total comes from a count over the same filter, so paging follows the provider's
            // row count.
            var gridModel = new GridModel
{
    Data = activitiesEnumerable,
    Total = ActivityDataProvider.GetFilteredCount(filter)
};

            return PartialView(gridModel);
        }

        /// <summary>
        /// Public grid endpoint for the event log. The work is in the private method below.
        /// </summary>
        [GridAction(EnableCustomBinding = true)]
        public ActionResult GetSecuredActivityEventLog(GridCommand command, ActivityData data)
        {
            return this.GetSecuredActivityEventLogForFilteredOnly(command, data);
        }

        /// <summary>
        /// Every handled activity type takes the same filtered path. Other types return null.
        /// </summary>
        private ActionResult GetActivityGrid(ActivityData data, string firstColumnName, string lastColumnName)
        {
            ActionResult result = null;
            switch (data.ActivityType)
            {
                case ActivityType.AllActivity:
                    result = this.GetActivityGridForFilteredOnly(data);
                    break;

                case ActivityType.Websites:
                case ActivityType.Applications:
                    result = this.GetActivityGridForFilteredOnly(data);
                    break;

            }
            return result;
            
        }

        /// <summary>
        /// Builds the top-10 pie chart for entity grids. It takes the first ten rows by filtered
        /// breach count, uses each row's breached percentage as a slice, and fills the remainder up
        /// to 100 with Others.
        /// </summary>
        private ActionResult GetActivityGridForFilteredOnly(ActivityData data)
        {
            
            var dateRange = HttpContext.GetDateRange().ToServicesDateRange();
            var timeScale = ConvertTimeScale(data.TimeScale);

            var filter = ConvertActivityFilter(data);
            var pageInfo = new PageInfo { Page = 1, PageSize = 10 };

            filter.DateRange = dateRange;
            filter.PageInfo = pageInfo;
            filter.SortColumn = SortColumn.FilteredBreachedCount;
            filter.SortOrder = SortOrder.Descending;
            var blockedInfoType = Converter.ToBlockedInfo(data);
            var mainGroupingType = ConvertSecuredActivityType(data.ActivityType);

            var summary = ActivityDataProvider.GetFilteredActivityStatistics(filter, mainGroupingType, blockedInfoType);
            float subTotal = 0;
            // subTotal is changed inside the lambda. ToList makes the query run once, right here,
            // so subTotal holds the full sum before the check below. Without it, subTotal would
            // still be 0 at the check.
            var dataList = summary.Select(s =>
            {
                float value = (float)s.BreachedPercentage;
                subTotal += value;
                return new KeyValuePair<string, float>(s.Name, value);
            }).ToList();
            // For example, slices of 40.5, 20 and 10 give a subTotal of 70.5, so Others is 29.5.
            // When the slices already reach 100, no Others slice is added. The label here is the
            // fixed text "Others".
            if (subTotal < 100)
            {
                dataList.Add(new KeyValuePair<string, float>("Others", 100 - subTotal));
            }
            // The chart title follows the grid type. Categories and WebsitesOrApplications set no
            // ChartName.
            switch (data.GridType)
            {
                case GridType.AppCategories:
                    ViewBag.ChartName = Resources.Top10ApplicationCategories;
                    break;
                case GridType.WebCategories:
                    ViewBag.ChartName = Resources.Top10WebCategories;
                    break;
                case GridType.Websites:
                    ViewBag.ChartName = Resources.Top10WebSites;
                    break;
                case GridType.Applications:
                    ViewBag.ChartName = Resources.Top10Application;
                    break;
                case GridType.Users:
                    ViewBag.ChartName = Resources.Top10Users;
                    break;
                case GridType.Categories:
                    break;
            }
            ViewBag.ChartData = dataList;


            // The partial name must match the view file exactly as spelled.
            return PartialView("DetailedSecuredEnitityActivity", data);
        }

        #region Convert methods
        /// <summary>
        /// Maps a grid column member to a services sort column. An unknown member falls back to
        /// AvTotalHits. Some columns share a target: Filtered and FilteredPercentage both sort by
        /// AvTotalBreached, and Count and Percentage both sort by AvTotalMonitoredSeconds.
        /// </summary>
        private SortColumn GetSortColumn(string columnName, GridType gridType)
        {
            SortColumn column = SortColumn.AvTotalHits;
            switch (columnName)
            {
                case "Name":
                    if (gridType == GridType.SearchTerms || gridType == GridType.Users || gridType == GridType.SearchEngines)
                    {
                        column = SortColumn.Name;
                    }
                    else
                    {
                        column = SortColumn.Name;
                    }
                    break;
                case "SurfTime":
                    column = SortColumn.AvTotalSurfTime;
                    break;
                case "WebRequests":
                    column = SortColumn.AvTotalHits;
                    break;
                case "Filtered":
                    column = SortColumn.AvTotalBreached;
                    break;
                case "FilteredPercentage":
                    column = SortColumn.AvTotalBreached;
                    break;
                case "EntityCount":
                    // The entity count sorts by Hits on the Users grid and by AvHits on every
                    // other grid.
                    if (gridType == GridType.Users)
                    {
                        column = SortColumn.Hits;
                    }
                    else
                    {
                        column = SortColumn.AvHits;
                    }
                    break;
                case "AverageTime":
                    column = SortColumn.AvAverageTime;
                    break;
                case "Breached":
                    column = SortColumn.AvTotalBreached;
                    break;
                case "Count":
                    column = SortColumn.AvTotalMonitoredSeconds;
                    break;
                case "Percentage":
                    column = SortColumn.AvTotalMonitoredSeconds;
                    break;
                case "Time":
                    column = SortColumn.AvActiveTime;
                    break;
                case "User":
                    column = SortColumn.AvUser;
                    break;
                case "SearchEngine":
                    column = SortColumn.SearchEngineDomain;
                    break;
                case "SearchTerm":
                    column = SortColumn.SearchEngineCategory;
                    break;
                case "ApplicationName":
                    column = SortColumn.AppName;
                    break;
                case "ApplicationCategory":
                    column = SortColumn.AppCategory;
                    break;
                case "Metadata":
                    column = SortColumn.AppReputation;
                    break;
                case "MachineName":
                    column = SortColumn.MachineName;
                    break;
            }

            return column;
        }

        /// <summary>
        /// Virus grids use the virus-specific name and count columns, and other security grids use
        /// the general ones. A member not listed falls back to AvTotalHits.
        /// </summary>
        private SortColumn GetVirusSortColumn(string columnName, GridType gridType)
        {
            SortColumn column = SortColumn.AvTotalHits;
            switch (columnName)
            {
                case "Name":
                    if (gridType == GridType.Viruses)
                    {
                        column = SortColumn.SecurityVirusName;
                    }
                    else
                    {
                        column = SortColumn.SecurityName;
                    }
                    break;
                case "Breached":
                    if (gridType == GridType.Viruses)
                    {
                        column = SortColumn.SecurityBreachedCount;
                    }
                    else
                    {
                        column = SortColumn.SecurityBreached;
                    }
                    break;
                case "Users":
                    column = SortColumn.SecurityUser;
                    break;
            }

            return column;
        }

        /// <summary>
        /// Maps a filtered-activity grid column to its sort column. Each count column and its
        /// matching percentage column sort by the same count. An unknown member keeps the default,
        /// FilteredBreachedCount.
        /// </summary>
        private SortColumn GetFilteredSortColumn(string columnName, ActivityData data)
        {
            SortColumn column = SortColumn.FilteredBreachedCount;
            switch (columnName)
            {
                case "Name":
                    // On the Action grid, the Name column maps to the action type. That value is
                    // what triggers the in-memory name sort in GetActivityPolicyItems.
                    column = data.GridType == GridType.Action ? SortColumn.FilteredActionType : SortColumn.FilteredName;
                    break;
                case "BreachedPercentage":
                case "BreachedCount":
                case "Breached":
                    column = SortColumn.FilteredBreachedCount;
                    break;
                case "Blocked":
                    column = SortColumn.FilteredBlockedHitsCount;
                    break;
                case "Limited":
                    column = SortColumn.FilteredLimitedHitsCount;
                    break;
                case "Warned":
                    column = SortColumn.FilteredWarnedHitsCount;
                    break;
                case "Security":
                    column = SortColumn.FilteredSecurityBreachedCount;
                    break;
                case "Filter":
                    column = SortColumn.FilteredFilterBreachedCount;
                    break;
                case "Download":
                    column = SortColumn.FilteredDownloadBreachedCount;
                    break;
                case "Action":
                    column = SortColumn.FilteredActionType;
                    break;
                case "Type":
                    column = SortColumn.FilteredSubType;
                    break;
                case "PoliciesCount":
                case "PoliciesPercentage":
                    column = SortColumn.FilteredPoliciesHitsCount;
                    break;
                case "UsersCount":
                case "UsersPercentage":
                    column = SortColumn.FilteredUsersHitsCount;
                    break;
                case "Infected":
                    column = SortColumn.FilteredAvInfectedTotalHits;
                    break;
                case "Malicious":
                    column = SortColumn.FilteredAvMaliciousTotalHits;
                    break;
            }

            return column;
        }

        /// <summary>
        /// Copies the selected IDs into a services Filter. The activity type clears selections from
        /// the other mode: with Websites, a leftover AppCategoryID of 7 becomes 0, and with
        /// Applications, web category and site become 0. User visibility comes from the
        /// CanViewDataFor permission check.
        /// </summary>
        private Filter ConvertActivityFilter(ActivityData activityData, bool allowedOnly = false)
        {
            var filter = new Filter
            {
                WebCategoryId = activityData.ActivityType == ActivityType.Applications ? 0 : activityData.WebCategoryID,
                AppCategoryId = activityData.ActivityType == ActivityType.Websites ? 0 : activityData.AppCategoryID,
                ApplicationId = activityData.ActivityType == ActivityType.Websites ? 0 : activityData.ApplicationID,
                DomainId = activityData.DomainID,
                Name = activityData.SearchText,
                SiteId = activityData.ActivityType == ActivityType.Applications ? 0 : activityData.SiteID,
                UserId = activityData.UserID,
                PolicyId = activityData.PolicyID,
                VirusId = activityData.VirusID,
                SearchTermId = activityData.SearchTermID,
                SearchEngineId = activityData.SearchEngineID,
                ViewDataForUsers = this.HttpContext.CanViewDataFor(this.AuthorizationService),
                LogType = ConvertLogTypeType(activityData.ActivityType)
            };


            // A null action clears the action filter to 0. A non-null value outside the three
            // handled cases leaves PolicyActionId as the Filter set it.
            if (activityData.PolicyAction != null)
            {
                switch (activityData.PolicyAction)
                {
                    case PolicyAction.Blocked:
                        filter.PolicyActionId = (int)RequestAction.Blocked;
                        break;
                    case PolicyAction.Warned:
                        filter.PolicyActionId = (int)RequestAction.Warned;
                        break;
                    case PolicyAction.WarnedAndContinue:
                        filter.PolicyActionId = (int)RequestAction.WarnedAndContinue;
                        break;
                    default:
                        break;

                }
            }
            else
            {
                filter.PolicyActionId = 0;
            }


            // The policy type follows the same pattern as the action. Null gives 0, the three
            // known types map to their services enum values, and anything else leaves the field as
            // it was.
            if (activityData.PolicyType != null)
            {
                switch (activityData.PolicyType)
                {
                    case PolicyType.Filter:
                        filter.PolicyTypeId = (int)Services.Models.PolicyType.Filter;
                        break;
                    case PolicyType.Security:
                        filter.PolicyTypeId = (int)Services.Models.PolicyType.Security;
                        break;
                    case PolicyType.Download:
                        filter.PolicyTypeId = (int)Services.Models.PolicyType.Download;
                        break;
                    default:
                        break;
                }
            }
            else
            {
                filter.PolicyTypeId =0;
            }


            // The grid type sets the entity kind the query groups by. The Websites grid means
            // domains on its first sub-index and sites otherwise. Grid types not listed, such as
            // Viruses, leave Type unset.
            switch (activityData.GridType)
            {
                case GridType.EventLog:
                    filter.Type = FilterType.WebRequests;
                    break;
                case GridType.Users:
                    filter.Type = FilterType.Users;
                    break;
                case GridType.Websites:
                    filter.Type = activityData.GridSubIndex == GridSubIndex.First ? FilterType.Domains : FilterType.Websites;
                    break;
                case GridType.Applications:
                case GridType.WebsitesOrApplications:
                    filter.Type = FilterType.Websites;
                    break;
                case GridType.Categories:
                case GridType.WebCategories:
                case GridType.AppCategories:
                    filter.Type = FilterType.Categories;
                    break;
                case GridType.Policies:
                    filter.Type = FilterType.Policies;
                    break;
                case GridType.Action:
                    filter.Type = FilterType.Browse;
                    break;
            }

            return filter;
        }

        /// <summary>
        /// Maps the activity type to the log source. Any type not listed, including the
        /// FilteredOnly values, reads all logs.
        /// </summary>
        private LogType ConvertLogTypeType(ActivityType activityType)
        {
            LogType logType = LogType.All;

            switch (activityType)
            {
                case ActivityType.AllActivity:
                    logType = LogType.All;
                    break;

                case ActivityType.Websites:
                    logType = LogType.Web;
                    break;

                case ActivityType.Applications:
                    logType = LogType.Application;
                    break;
            }

            return logType;
        }

        /// <summary>
        /// Maps the UI time scale to the services one. An unknown value falls back to Day.
        /// </summary>
        private TimeScale ConvertTimeScale(UI.Models.TimeScale option)
        {
            var timeScale = TimeScale.Day;
            switch (option)
            {
                case UI.Models.TimeScale.Hour:
                    timeScale = TimeScale.Hour;
                    break;
                case UI.Models.TimeScale.Day:
                    timeScale = TimeScale.Day;
                    break;
                case UI.Models.TimeScale.Week:
                    timeScale = TimeScale.Week;
                    break;
                case UI.Models.TimeScale.Month:
                    timeScale = TimeScale.Month;
                    break;
            }

            return timeScale;
        }

        /// <summary>
        /// Uses the same ID-clearing rules by activity type as ConvertActivityFilter, but sets no
        /// search-term, search-engine, policy-action or policy-type fields. Its grid-type mapping
        /// adds Viruses and has no Applications, Action or split category cases.
        /// </summary>
        private Filter ConvertSecurityFilter(ActivityData data)
        {
            var filter = new Filter
            {
                WebCategoryId = data.ActivityType == ActivityType.Applications ? 0 : data.WebCategoryID,
                AppCategoryId = data.ActivityType == ActivityType.Websites ? 0 : data.AppCategoryID,
                ApplicationId = data.ActivityType == ActivityType.Websites ? 0 : data.ApplicationID,
                SiteId = data.ActivityType == ActivityType.Applications ? 0 : data.SiteID,
                DomainId = data.DomainID,
                Name = data.SearchText,
                UserId = data.UserID,
                PolicyId = data.PolicyID,
                VirusId = data.VirusID,
                ViewDataForUsers = this.HttpContext.CanViewDataFor(this.AuthorizationService),
                LogType = ConvertLogTypeType(data.ActivityType)
            };

            switch (data.GridType)
            {
                case GridType.Viruses:
                    filter.Type = FilterType.Viruses;
                    break;
                case GridType.Policies:
                    filter.Type = FilterType.Policies;
                    break;
                case GridType.Categories:
                    filter.Type = FilterType.Categories;
                    break;
                case GridType.Websites:
                    filter.Type = data.GridSubIndex == GridSubIndex.First ? FilterType.Domains : FilterType.Websites;
                    break;
                case GridType.Users:
                    filter.Type = FilterType.Users;
                    break;
                case GridType.EventLog:
                    filter.Type = FilterType.WebRequests;
                    break;
            }

            return filter;
        }

        /// <summary>
        /// Maps the activity type to the statistics grouping. An unlisted type falls back to
        /// AllActivity.
        /// </summary>
        private MainGroupingType ConvertSecuredActivityType(ActivityType securedActivityType)
        {
            MainGroupingType mainGroupingType = MainGroupingType.AllActivity;
            switch (securedActivityType)
            {
                case ActivityType.AllActivity:
                    mainGroupingType = MainGroupingType.AllActivity;
                    break;
                case ActivityType.Websites:
                    mainGroupingType = MainGroupingType.Websites;
                    break;
                case ActivityType.Applications:
                    mainGroupingType = MainGroupingType.Applications;
                    break;
            }

            return mainGroupingType;
        }
       
        /// <summary>
        /// Returns one page of individual filtered web requests. The default order is newest first,
        /// and an explicit sort uses the event-log column mapping.
        /// </summary>
        private ActionResult GetSecuredActivityEventLogForFilteredOnly(GridCommand command, ActivityData data)
        {
  
            var dateRange = HttpContext.GetDateRange().ToServicesDateRange();
            var pageInfo = new PageInfo { Page = command.Page, PageSize = command.PageSize };
            var sortColumn = SortColumn.Time;
            var sortOrder = SortOrder.Descending;
            if (command.SortDescriptors.Any())
            {
                sortColumn = GetFilteredEventLogSortColumn(command.SortDescriptors[0].Member, data);
                sortOrder = SortingHelper.GetSortOrder(command.SortDescriptors[0].SortDirection);
            }
            var filter = ConvertActivityFilter(data);
            filter.DateRange = dateRange;
            filter.PageInfo = pageInfo;
            filter.SortColumn = sortColumn;
            filter.SortOrder = sortOrder;
            int startIndex = ((command.Page - 1) * command.PageSize) + 1;

            var webRequestsData = ActivityDataProvider.GetWebRequests(filter, Services.Models.PageType.FilteredActivity);

            // The query string is cut at the first '?', so "a.com/x?q=1" shows as "a.com/x". Times
            // use the invariant culture with the shared date and time formats. A blank IP shows
            // NA. The third column shows the policy name, the request type, or the localised
            // action name, depending on ActivityType. A request counts as an application when its
            // application ID is nonzero.
            var webRequestEnumerable = webRequestsData.Select((u, i) => new ActivityEventLogViewModel()
            {
                Index = startIndex + i,
                WebRequest = u.URL,
                WebRequestWithoutQueryString = u.URL.IndexOf('?') < 0 ? u.URL : u.URL.Substring(0, u.URL.IndexOf('?')),
                Time = u.Timestamp.ToString(string.Format("{0} {1}", Common.Constants.DateFormat, Common.Constants.TimeFormat), System.Globalization.CultureInfo.InvariantCulture),
                User = u.User.Name,
                IP = string.IsNullOrWhiteSpace(u.Ip.Name) ? Resources.NA : u.Ip.Name,
                PolicyActionNameType =
                    data.ActivityType == ActivityType.FilteredOnlyByPolicy
                        ? u.Policy.Name
                        : data.ActivityType == ActivityType.FilteredOnlyByType
                            ? u.Type.ToString()
                            : Resources.ResourceManager.GetString(u.Action.ToString()),
                PolicyActionType = u.Action,
                ReputationIndex = u.ReputationIndex,
                ApplicationName = u.Aplication.Name,
                ApplicationCategory = u.AppCategory.Name,
                Metadata = u.Metadata,
                MachineName = u.MachineName.Name,
                WebsiteOrApplicationName = u.WebsiteOrApplicationName,
                IsApplication = u.Aplication.Id != 0
            });

            // For example, page 1 with size 20 and 7 rows gives a total of 7. A full first page,
            // or any later page, needs the count query because more rows may exist.
            int total = 0;
            // When the first page is not full no count query is run: its rows are all there are.
            if (pageInfo.Page == 1 && pageInfo.PageSize > webRequestsData.Count())
            {
                total = webRequestsData.Count();
            }
            else
            {
                
                total = ActivityDataProvider.GetFilteredCount(filter);
            }

            var gridModel = new GridModel
{
    Data = webRequestEnumerable,
    Total = total
};

            return PartialView(gridModel);
        }

        /// <summary>
        /// Maps event-log column members to sort columns. Every name-like column (URL, WebRequest,
        /// WebsiteOrApplicationName, ApplicationName) sorts by FilteredName, and an unknown member
        /// sorts by time.
        /// </summary>
        private SortColumn GetFilteredEventLogSortColumn(string columnName, ActivityData data)
        {
            SortColumn column = SortColumn.Time;
            switch (columnName)
            {
                case "URL":
                    column = SortColumn.FilteredName;
                    break;
                case "WebRequest":
                case "WebsiteOrApplicationName":
                case "ApplicationName":
                    column = SortColumn.FilteredName;
                    break;
                case "Time":
                    column = SortColumn.Time;
                    break;
                case "User":
                    column = SortColumn.User;
                    break;
                case "IP":
                    column = SortColumn.Ip;
                    break;
                case "MachineName":
                    column = SortColumn.MachineName;
                    break;
                case "ReputationIndex":
                    column = SortColumn.ReputationIndex;
                    break;
                case "PolicyActionNameType":
                    // The policy/action column sorts by policy for FilteredOnlyByPolicy and by
                    // action type for FilteredOnlyByAction. Any other activity type sorts it by
                    // time.
                    column = data.ActivityType == ActivityType.FilteredOnlyByPolicy
                        ? SortColumn.Policy
                        : data.ActivityType
                          == ActivityType.FilteredOnlyByAction
                            ? SortColumn.FilteredActionType
                            : SortColumn.Time;
                    break;
            }
            return column;
        } 
        #endregion
    }
}
