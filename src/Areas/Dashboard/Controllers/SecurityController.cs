/*
 * Serves the security section of a dashboard: a page shell, a summary block with chart series, a
 * top-items pie, and paged grids fed by Telerik custom binding. Index stores the client date range
 * in the HttpContext, and later actions read it back with GetDateRange instead of taking it as a
 * parameter. ConvertSecurityFilter turns the posted SecurityData into a services Filter, and each
 * caller then adds the date range, paging or time scale and sorting it needs before querying
 * SecurityDataProvider. SecurityDetails passes its top items to SecurityGrid through
 * TempData["SecurityStatistics"]. Both grid shell actions keep an explicit page size in
 * Session["PageSize"].
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using Telerik.Web.Mvc;
using Resources;
using LANDETRO.WebMonitor.UI.Areas.Dashboard.Models;
using LANDETRO.WebMonitor.UI.Common;
using LANDETRO.WebMonitor.UI.Helpers;
using LANDETRO.WebMonitor.UI.Infrastructure;
using LANDETRO.WebMonitor.UI.Models;
using LANDETRO.WebMonitor.UI.Services.DataProvider;
using LANDETRO.WebMonitor.UI.Services.Models;
using Filter = LANDETRO.WebMonitor.UI.Services.Models.Filter;
using PageType = LANDETRO.WebMonitor.UI.Models.PageType;
using TimeScale = LANDETRO.WebMonitor.UI.Services.Models.TimeScale;

namespace LANDETRO.WebMonitor.UI.Areas.Dashboard.Controllers
{
    [ViewDashboardAuthorize]
    public class SecurityController : DashboardControllerBase
    {
        #region Controller actions
        public ActionResult Index(JSDateRange jsDateRange, SecurityData data)
        {
            // The range is kept in the HttpContext, so General, SecurityDetails and the grid data
            // actions can read it back with GetDateRange later.
            DateTimeHelper.SetDateRange(HttpContext, jsDateRange);
            // The last argument is true only when the client sent a date range type; every other
            // action passes false.
            PageDataHelper.UpdatePageData(HttpContext, data, PageType.Security, jsDateRange.DateRangeType != null);

            // An ID of zero means that filter is not set, so a display name is looked up only for
            // filters that carry a real ID, one provider call each.
            if (data.VirusID != 0)
                ViewBag.VirusName = SecurityDataProvider.GetVirusName(data.VirusID);
            if (data.PolicyID != 0)
                ViewBag.PolicyName = SecurityDataProvider.GetPolicyName(data.PolicyID);
            if (data.CategoryID != 0)
                ViewBag.CategoryName = SecurityDataProvider.GetCategoryName(data.CategoryID);
            if (data.DomainID != 0)
                ViewBag.DomainName = SecurityDataProvider.GetDomainName(data.DomainID);
            if (data.SiteID != 0)
                ViewBag.SiteName = SecurityDataProvider.GetSiteName(data.SiteID);
            if (data.UserID != 0)
                ViewBag.UserName = SecurityDataProvider.GetUserName(data.UserID);

            // Marks the response no-store so the browser does not keep the page and shows current
            // data when filters change; the other actions do the same before returning.
            Response.Cache.SetNoStore(); 
            return View(data);
        }

        public ActionResult General(SecurityData data)
        {
            PageDataHelper.UpdatePageData(HttpContext, data, PageType.Security, false);
            
            // Reads back the range that Index stored, converted to the services type that the
            // filter expects.
            var dateRange = DateTimeHelper.GetDateRange(HttpContext).ToServicesDateRange();
            // The UI time scale is mapped to the services enum, and both the filter and the
            // per-period labels below depend on it.
            var timeScale = this.ConvertTimeScale(data.TimeScale);
            var filter = this.ConvertSecurityFilter(data);
            filter.TimeScale = timeScale;
            filter.DateRange = dateRange;
            
            var nuggets = SecurityDataProvider.GetSecurityNuggets(filter);
            // An empty or whitespace top virus is shown as the localized NA text instead of a
            // blank tile.
            nuggets.TopVirus = string.IsNullOrWhiteSpace(nuggets.TopVirus) ? Resources.Resources.NA : nuggets.TopVirus;

            var generalNuggets = new List<NuggetViewModel>();
            
            // The average is cast to long, so it is truncated rather than rounded; for example,
            // 12.9 is shown as 12. The period label is the resource whose key is the time scale's
            // enum name, lowercased.
            generalNuggets.Add(new NuggetViewModel
                    {
                        Name = Resources.Resources.InfectedFiles,
                        Value = nuggets.InfectedFiles.ToString(),
                        Details = string.Format("{0} {1} / {2}", Resources.Resources.Avg, ((long) nuggets.InfectedFilesAverage).ToString(), Resources.Resources.ResourceManager.GetString(data.TimeScale.ToString()).ToLower())
                    });
            
            // Same layout as the infected files tile, using the malicious site count and average.
            generalNuggets.Add(new NuggetViewModel
                    {
                        Name = Resources.Resources.MaliciousSites,
                        Value = nuggets.MaliciosSites.ToString(),
                        Details = string.Format("{0} {1} / {2}", Resources.Resources.Avg, ((long)nuggets.MaliciosSitesAverage).ToString(), Resources.Resources.ResourceManager.GetString(data.TimeScale.ToString()).ToLower())                        
                    });

            generalNuggets.Add(new NuggetViewModel
            {
                Name = Resources.Resources.PhishingSites,
                Value = nuggets.PhishingSites.ToString(),
                Details = string.Format("{0} {1} / {2}", Resources.Resources.Avg, ((long)nuggets.PhishingSitesAverage).ToString(), Resources.Resources.ResourceManager.GetString(data.TimeScale.ToString()).ToLower())
            });

            // The top virus tile has no detail line, only the name.
            generalNuggets.Add(new NuggetViewModel
            {
                Name = Resources.Resources.TopVirus,
                Value = nuggets.TopVirus,
                Details = string.Empty
            });
 
            this.ViewBag.Nuggets = generalNuggets;

            // Each point becomes milliseconds from the JavaScript epoch constant, with that date's
            // local UTC offset moved into the base. With an offset of +60 minutes, the result is
            // one hour smaller than the plain difference.
            this.ViewBag.TimePoints = nuggets.InfectedFilesChartData.Select(bcd =>
                        (bcd.Key - Constants.JsMinDate.AddMinutes(TimeZone.CurrentTimeZone.GetUtcOffset(bcd.Key).TotalMinutes)).TotalMilliseconds);
            // Only the infected files series supplies the time points, so the three value series
            // are matched to them by position.
            this.ViewBag.InfectedFiles = nuggets.InfectedFilesChartData.Select(i => i.Value);
            this.ViewBag.MaliciousSites = nuggets.MaliciosSitesChartData.Select(i => i.Value);
            this.ViewBag.PhishingSites = nuggets.PhishingSitesChartData.Select(i => i.Value);
            
            Response.Cache.SetNoStore();
            return PartialView(data);;
        }
        
        /// <summary>
        /// An EventLog grid gets the event log partial, and every other grid type shares the
        /// detailed partial.
        /// </summary>
        public ActionResult Details(SecurityData data)
        {
            PageDataHelper.UpdatePageData(HttpContext, data, PageType.Security, false);

            ActionResult result = null;
            if (data.GridType == GridType.EventLog)
            {
                result = PartialView("SecurityEventLog", data);
            }
            else
            {
                result = PartialView("DetailedSecurity", data);
            }

            Response.Cache.SetNoStore(); 
            return result;
        }
        
        public ActionResult SecurityDetails(SecurityData data)
        {
            PageDataHelper.UpdatePageData(HttpContext, data, PageType.Security, false);
            
            // Categories get no pie data, so this block only runs for the other grid types.
            if (data.GridType != GridType.Categories)
            {
                var dateRange = DateTimeHelper.GetDateRange(HttpContext).ToServicesDateRange();
                // Always fetches the first 10 items, sorted by breach count in descending order.
                // Viruses use their own breach column.
                var pageInfo = new PageInfo { Page = 1, PageSize = 10 };
                var sortColumn = data.GridType == GridType.Viruses ? SortColumn.VirusBreached : SortColumn.Breached;
                var filter = this.ConvertSecurityFilter(data);
                filter.DateRange = dateRange; 
                filter.PageInfo = pageInfo;
                filter.SortColumn = sortColumn;
                filter.SortOrder = SortOrder.Descending;

                // Warning! Multiple enumerations are used
                var topItems = SecurityDataProvider.GetSecurityStatistics(filter);
                // Kept in TempData so that SecurityGrid, on a following request, can mark these
                // same top items.
                this.TempData["SecurityStatistics"] = topItems;
                
                // The total is for the whole filter, not just these 10 items, so the shares below
                // are of all hits.
                var totalCount = SecurityDataProvider.GetTotalSecurityHits(filter);

                List<KeyValuePair<String, Single>> chartData = null;
                // Each slice is the item's share in percent; for example, 25 breaches out of 200
                // total hits gives 12.5.
                chartData = topItems.Select(c => new KeyValuePair<string, float>(c.Name, c.Breached * 100f / totalCount)).ToList();

                // If the top items do not reach 100 percent, the rest becomes one Others slice;
                // for example, slices that add up to 85 give an Others slice of 15.
                if (chartData.Sum(c => c.Value) < 100.0f)
                    chartData.Add(new KeyValuePair<string, float>(Resources.Resources.Others, 100.0f - chartData.Sum(c => c.Value)));

                this.ViewBag.ChartData = chartData;
            }
            
            Response.Cache.SetNoStore(); 
            return PartialView(data);
        }

        public ActionResult SecurityGrid(SecurityData data, int? pageSize)
        {
            PageDataHelper.UpdatePageData(HttpContext, data, PageType.Security, false);

            // A page size given in the request is stored in the session for later requests; if
            // none is given, the stored value stays as it is.
            if (pageSize != null)
                Session["PageSize"] = pageSize.Value;
            
            // Reading TempData marks the entry for removal, so it is written back to keep the top
            // items for any further request.
            var securityStatistics = (IEnumerable<SecurityStatistic>)this.TempData["SecurityStatistics"];
            this.TempData["SecurityStatistics"] = securityStatistics;

            // TopIDList holds the IDs of the top items; when TempData is empty it is an empty list
            // rather than null.
            var viewData = new SecurityGridData
            {
                SecurityData = data,
                TopIDList = (securityStatistics ?? Enumerable.Empty<SecurityStatistic>()).Select(c => c.Id)
            };
            // Sets the header of the name column. Websites uses Domain for the first sub index and
            // Site otherwise, and EventLog leaves ColumnName unset.
            switch (data.GridType)
            {
                case GridType.Viruses:
                    viewData.ColumnName = Resources.Resources.Virus;
                    break;

                case GridType.Policies:
                    viewData.ColumnName = Resources.Resources.Policy;
                    break;

                case GridType.Categories:
                    viewData.ColumnName = Resources.Resources.Category;
                    break;

                case GridType.Users:
                    viewData.ColumnName = Resources.Resources.User;
                    break;
                
                case GridType.Websites:
                    if (data.GridSubIndex == GridSubIndex.First)
                    {
                        viewData.ColumnName = Resources.Resources.Domain;                   
                    }
                    else
                    {
                        viewData.ColumnName = Resources.Resources.Site;
                    }
                    break;
            }

            Response.Cache.SetNoStore(); 
            return PartialView(viewData);
        }

        public ActionResult SecurityEventLogGrid(SecurityData data, int? pageSize)
        {
            PageDataHelper.UpdatePageData(HttpContext, data, PageType.Security, false);

            // Same page size handling as SecurityGrid.
            if (pageSize != null)
                Session["PageSize"] = pageSize.Value;
            
            Response.Cache.SetNoStore(); 
            return PartialView(data);
        }
        
        /// <summary>
        /// With custom binding, the grid sends its page, page size and sort state in the
        /// GridCommand, and paging and sorting are done by the provider query.
        /// </summary>
        [GridAction(EnableCustomBinding = true)]
        public ActionResult GetSecurityItems(GridCommand command, SecurityData data)
        {
            var dateRange = DateTimeHelper.GetDateRange(HttpContext).ToServicesDateRange();
            var pageInfo = new PageInfo { Page = command.Page, PageSize = command.PageSize };
            // Rows are sorted by breach count in descending order unless the grid asks for another
            // sort; only the first sort descriptor is used.
            var sortColumn = SortColumn.Breached;
            var sortOrder = SortOrder.Descending;

            if (command.SortDescriptors.Any())
            {
                sortColumn = this.GetSortColumn(command.SortDescriptors[0].Member, data.GridType);
                sortOrder = SortingHelper.GetSortOrder(command.SortDescriptors[0].SortDirection);
            }

            // Gives the 1-based row number of the first row on the page; for example, page 3 with
            // a size of 10 starts at 21.
            var startIndex = (command.Page - 1) * command.PageSize + 1;
            var filter = this.ConvertSecurityFilter(data);
            filter.DateRange = dateRange; 
            filter.PageInfo = pageInfo;
            filter.SortColumn = sortColumn;
            filter.SortOrder = sortOrder;

            var statistics = SecurityDataProvider.GetSecurityStatistics(filter);
            // This is the total number of hits, used as the base for the percentages. The grid's
            // row count comes from GetCount below.
            var totalCount = SecurityDataProvider.GetTotalSecurityHits(filter);
            
            // Each row gets its index from its position on the page. Its percentage uses two
            // decimals; for example, 7 of 40 hits gives "17.50 %".
            var rows = statistics.Select((u, i) => new SecurityGridViewModel
            {
                Index = startIndex + i,
                ID = u.Id,
                Name = u.Name,
                Breached = u.Breached,
                BreachedPercentage = string.Format("{0:0.00} %", (double)(u.Breached * 100) / totalCount),
                Infected = u.Infected,
                Malicious = u.Malicious,
                Phishing = u.Phishing,
                Users = u.Users
            });
            // Total is the count of all matching rows, and the grid uses it to build the pager.
            GridModel gridModel = new GridModel
            {
                Data = rows,
                Total = SecurityDataProvider.GetCount(filter)
            };

            Response.Cache.SetNoStore(); 
            return PartialView(gridModel);
        }

        [GridAction(EnableCustomBinding = true)]
        public ActionResult GetSecurityLogItems(GridCommand command, SecurityData data)
        {
            var dateRange = DateTimeHelper.GetDateRange(HttpContext).ToServicesDateRange();
            var pageInfo = new PageInfo { Page = command.Page, PageSize = command.PageSize };
            // Log entries are sorted by time, newest first, unless the grid asks for another sort.
            var sortColumn = SortColumn.Time;
            var sortOrder = SortOrder.Descending;

            if (command.SortDescriptors.Any())
            {
                sortColumn = this.GetEventLogSortColumn(command.SortDescriptors[0].Member);
                sortOrder = SortingHelper.GetSortOrder(command.SortDescriptors[0].SortDirection);
            }

            var filter = this.ConvertSecurityFilter(data);
            filter.DateRange = dateRange; 
            filter.PageInfo = pageInfo;
            filter.SortColumn = sortColumn;
            filter.SortOrder = sortOrder;
            
            var startIndex = (command.Page - 1) * command.PageSize + 1;
            // The page type passed here is the services enum, which is a different type from the
            // UI PageType used elsewhere in this controller.
            var webRequests = SecurityDataProvider.GetWebRequests(filter, LANDETRO.WebMonitor.UI.Services.Models.PageType.ReportUsers);
            // The URL without its query string is everything before the first '?'; for example,
            // "a/b?x=1" becomes "a/b".
            var rows = webRequests.Select((u, i) => new SecurityEventLogViewModel
            {
                Index = startIndex + i,
                WebRequest = u.URL,
                WebRequestWithoutQueryString = u.URL.IndexOf('?') < 0 ? u.URL : u.URL.Substring(0, u.URL.IndexOf('?')),
                Time = u.Timestamp.ToString(),
                User = u.User.Name,
                IP = string.IsNullOrWhiteSpace(u.Ip.Name) ? Resources.Resources.NA : u.Ip.Name,    
                ReputationIndex = u.ReputationIndex,
                BasicType = Resources.Resources.ResourceManager.GetString(u.BasicPolicyType.ToString())
            });

            // The total is taken from the rows already fetched when the page shows it must be the
            // last one, and the count query runs only otherwise; webRequests is enumerated here
            // and again when the grid renders rows.
            int totalItems = PagingHelper.GetItemsCount(pageInfo, webRequests.Count(), () => SecurityDataProvider.GetCount(filter));
            
            GridModel gridModel = new GridModel()
            {
                Data = rows,
                Total = totalItems
            };
            
            return PartialView(gridModel);
        }
        #endregion

        #region Utility Functions
        /// <summary>
        /// The services Day value is both the default and the value for Default and Day, so any UI
        /// value not listed here also becomes Day.
        /// </summary>
        private TimeScale ConvertTimeScale(UI.Models.TimeScale option)
        {
            TimeScale timeScale = TimeScale.Day;
            switch (option)
            {
                case UI.Models.TimeScale.Hour:
                    timeScale = TimeScale.Hour;
                    break;
                case UI.Models.TimeScale.Default:
                case UI.Models.TimeScale.Day:
                    timeScale = TimeScale.Day;
                    break;
                case UI.Models.TimeScale.Week:
                    timeScale = TimeScale.Week;
                    break;
                case UI.Models.TimeScale.Month:
                    timeScale = TimeScale.Month;
                    break;
                default:
                    break;
            }
            return timeScale;
        }

        /// <summary>
        /// Copies the ID filters and the search text, takes the user scope from the authorization
        /// check for the current request, and picks the filter type from the grid type. Date range,
        /// paging and sorting are left for the caller to set.
        /// </summary>
        private Filter ConvertSecurityFilter(SecurityData data)
        {
            var filter = new Filter()
            {
                CategoryId = data.CategoryID,
                DomainId = data.DomainID,
                Name = data.SearchText,
                SiteId = data.SiteID,
                UserId = data.UserID,
                PolicyId = data.PolicyID,
                VirusId = data.VirusID,                
                ViewDataForUsers = AuthorizationHelper.CanViewDataFor(HttpContext, AuthorizationService)
            };
            switch (data.GridType)
            {
                case GridType.Viruses:
                    filter.Type = FilterType.Virus;
                    break;
                case GridType.Policies:
                    filter.Type = FilterType.Policy;
                    break;
                case GridType.Categories:
                    filter.Type = FilterType.Category;
                    break;
                // Websites has two levels: the first sub index filters by domain, and any other
                // sub index filters by site.
                case GridType.Websites:
                    if (data.GridSubIndex == GridSubIndex.First)
                    {
                        filter.Type = FilterType.Domain;
                    }
                    else
                    {
                        filter.Type = FilterType.Site;
                    }
                    break;
                case GridType.Users:
                    filter.Type = FilterType.User;
                    break;
                case GridType.EventLog:
                    filter.Type = FilterType.Weblog;
                    break;
                // A grid type not listed here leaves the filter's Type at its default value.
                default:
                    break;
            }
            return filter;
        }

        /// <summary>
        /// Maps a grid column's member name to the provider's sort column; the virus grid has its
        /// own name and breach columns. An unknown name falls back to SortColumn.Name.
        /// </summary>
        private SortColumn GetSortColumn(string columnName, GridType gridType)
        {
            SortColumn sortColumn = SortColumn.Name;
            switch (columnName)
            {
                case "Name":
                    sortColumn = (gridType == GridType.Viruses ? SortColumn.VirusName : SortColumn.SecurityName);
                    break;
                case "Breached":
                    sortColumn = (gridType == GridType.Viruses ? SortColumn.VirusBreached : SortColumn.Breached);
                    break;
                case "Infected":
                    sortColumn = SortColumn.Infected;
                    break;
                case "Malicious":
                    sortColumn = SortColumn.Malicious;
                    break;
                case "Phishing":
                    sortColumn = SortColumn.Phishing;
                    break;
                case "Users":
                    sortColumn = SortColumn.Users;
                    break;
                default:
                    break;
            }
            return sortColumn;
        }

        /// <summary>
        /// Maps event log column names to their weblog sort columns. An unknown name, including
        /// WebRequest, falls back to SortColumn.SecurityName.
        /// </summary>
        private SortColumn GetEventLogSortColumn(string columnName)
        {
            var sortColumn = SortColumn.SecurityName;
            switch (columnName)
            {
                case "Time":
                    sortColumn = SortColumn.WeblogTime;
                    break;
                case "User":
                    sortColumn = SortColumn.WeblogADUser;
                    break;
                case "IP":
                    sortColumn = SortColumn.WeblogIp;
                    break;
                case "ReputationIndex":
                    sortColumn = SortColumn.WeblogReputationIndex;
                    break;
                case "BasicType":
                    sortColumn = SortColumn.WeblogBasicPolicyType;
                    break;
            }
            return sortColumn;
        }
        #endregion
    }
}
