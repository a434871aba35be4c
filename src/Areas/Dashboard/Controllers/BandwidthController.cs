/*
 * Serves the bandwidth dashboard: a full page, partial views with summary figures and charts, and
 * grids that page and sort bandwidth statistics and the web request log. Index stores the posted
 * date range with DateTimeHelper.SetDateRange, and every later action reads the range back from
 * HttpContext with GetDateRange instead of taking it as a parameter. Actions that query data turn
 * the bound BandwidthData into a services Filter through ConvertBandwidthFilter, then add the date
 * range, paging and sort settings before calling BandwidthDataProvider. The private converters map
 * UI enums and grid column names onto services enums, and each falls back to a fixed default when
 * no case matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using LANDETRO.WebMonitor.UI.Areas.Dashboard.Models;
using LANDETRO.WebMonitor.UI.Common;
using LANDETRO.WebMonitor.UI.Helpers;
using LANDETRO.WebMonitor.UI.Infrastructure;
using LANDETRO.WebMonitor.UI.Models;
using LANDETRO.WebMonitor.UI.Services.Dal;
using LANDETRO.WebMonitor.UI.Services.Models;
using Telerik.Web.Mvc;
using Constants = LANDETRO.WebMonitor.UI.Common.Constants;
using Filter = LANDETRO.WebMonitor.UI.Services.Models.Filter;
using NuggetViewModel = LANDETRO.WebMonitor.UI.Areas.Dashboard.Models.NuggetViewModel;
using SortOrder = LANDETRO.WebMonitor.UI.Services.Models.SortOrder;
using TimeScale = LANDETRO.WebMonitor.UI.Services.Models.TimeScale;
using PageType = LANDETRO.WebMonitor.UI.Models.PageType;
using DateRange = LANDETRO.WebMonitor.UI.Services.Models.DateRange;

namespace LANDETRO.WebMonitor.UI.Areas.Dashboard.Controllers
{
    using Models = LANDETRO.WebMonitor.UI.Models;

    [ViewDashboardAuthorize]
    public class BandwidthController : DashboardControllerBase
    {
        /// <summary>
        /// Entry point for the page. The posted date range is stored before anything else, because
        /// the partial actions below read the range from HttpContext rather than from their own
        /// parameters.
        /// </summary>
        public ActionResult Index(JSDateRange jsDateRange, BandwidthData data)
        {
            DateTimeHelper.SetDateRange(HttpContext, jsDateRange);
            PageDataHelper.UpdatePageData(HttpContext, data, PageType.Bandwidth);

            // An ID of zero means no drill-down on that dimension. A display name is therefore
            // looked up only for the selected dimensions, and the view finds the others missing
            // from ViewBag.
            if (data.CategoryID != 0) ViewBag.CategoryName = BandwidthDataProvider.GetCategoryName(data.CategoryID);
            if (data.DomainID != 0) ViewBag.DomainName = BandwidthDataProvider.GetDomainName(data.DomainID);
            if (data.SiteID != 0) ViewBag.SiteName = BandwidthDataProvider.GetSiteName(data.SiteID);
            if (data.UserID != 0) ViewBag.UserName = BandwidthDataProvider.GetUserName(data.UserID);

            return View(data);
        }

        /// <summary>
        /// Builds the five summary nuggets and the time-series chart. This is the only action here
        /// that sets filter.TimeScale, so only here does the chosen hour, day, week or month scale
        /// reach the provider along with the filter.
        /// </summary>
        public ActionResult General(BandwidthData data)
        {
            PageDataHelper.UpdatePageData(HttpContext, data, PageType.Bandwidth);
            DateRange dateRange = DateTimeHelper.GetDateRange(HttpContext).ToServicesDateRange();
            Services.Models.BandwidthType servicesBandwidthType = ConvertBandwidthType(data.BandwidthType);
            TimeScale servicesTimeScale = ConvertTimeScale(data.TimeScale);
            Filter filter = ConvertBandwidthFilter(data);
            filter.TimeScale = servicesTimeScale;
            filter.DateRange = dateRange;

            BandwidthNuggets nuggets = BandwidthDataProvider.GetBandwidthNuggets(filter, servicesBandwidthType);

            var nuggetViewModels = new List<NuggetViewModel>();
            // Details reads as "Avg <size> <scale>". The scale word is looked up in the resources
            // by the enum's name and then lower-cased. The average is cast to long before
            // formatting, which drops any fraction: 1536.7 bytes becomes 1536.
            nuggetViewModels.Add(new NuggetViewModel
            {
                Name = Resources.Resources.Download,
                Value = nuggets.Download.ToSizeString(),
                Details =
                    string.Format("{0} {1} {2}", Resources.Resources.Avg,
                                  ((long) nuggets.DownloadAverage).ToSizeString(),
                                  Resources.Resources.ResourceManager.GetString(data.TimeScale.ToString()).ToLower())
            });

            nuggetViewModels.Add(new NuggetViewModel
            {
                Name = Resources.Resources.Upload,
                Value = nuggets.Upload.ToSizeString(),
                Details =
                    string.Format("{0} {1} {2}", Resources.Resources.Avg, ((long)nuggets.UploadAverage).ToSizeString(),
                                  Resources.Resources.ResourceManager.GetString(data.TimeScale.ToString()).ToLower())
            });

            // A peak day equal to the OLE minimum date constant or to DateTime.MinValue counts as
            // no peak and shows NA. Any other date is formatted, and its bandwidth goes in
            // Details.
            nuggetViewModels.Add(new NuggetViewModel
            {
                Name = Resources.Resources.PeakDay,
                Value = nuggets.PeakDay == Constants.COleMinDateTime || nuggets.PeakDay == DateTime.MinValue ? Resources.Resources.NA : nuggets.PeakDay.ConvertDate(),
                Details = nuggets.PeakDayBandwidth.ToSizeString()
            });

            // Projections are cast to long before formatting, which truncates fractional bytes.
            // The Details label marks them as figures for the current month.
            nuggetViewModels.Add(new NuggetViewModel
            {
                Name = Resources.Resources.ProjectedDownload,
                Value = ((long)nuggets.ProjectedDownload).ToSizeString(),
                Details = Resources.Resources.ForCurrentMonth
            });

            nuggetViewModels.Add(new NuggetViewModel
            {
                Name = Resources.Resources.ProjectedUpload,
                Value = ((long)nuggets.ProjectedUpload).ToSizeString(),
                Details = Resources.Resources.ForCurrentMonth
            });

            ViewBag.Nuggets = nuggetViewModels;

            // These start as empty lists so that a series the selected type does not fill still
            // reaches the view as an empty sequence and not as null.
            IEnumerable<double> timePoints = new List<double>();
            IEnumerable<long> downloadPoints = new List<long>();
            IEnumerable<long> uploadPoints = new List<long>();

            // Converts a chart key to milliseconds after Constants.JsMinDate, with that reference
            // moved by the local UTC offset in effect at the key. With an offset of +120 minutes
            // the reference moves two hours later, so the result is 7,200,000 ms less than the
            // plain difference. The offset is looked up per key, so points on each side of a
            // daylight-saving change use their own offset.
            Func<ChartData, double> toJsMilliseconds =
                bcd =>
                    (bcd.Key -
                     Constants.JsMinDate.AddMinutes(TimeZone.CurrentTimeZone.GetUtcOffset(bcd.Key).TotalMinutes))
                        .TotalMilliseconds;

            // The time axis comes from the series being shown. For AllBandwidth it is taken from
            // the download series, and the upload series supplies only values. These Select calls
            // are deferred, so they run only when the view enumerates them.
            switch (data.BandwidthType)
            {
                case Models.BandwidthType.AllBandwidth:
                    timePoints = nuggets.DownloadChartData.Select(toJsMilliseconds);
                    downloadPoints = nuggets.DownloadChartData.Select(i => i.Value);
                    uploadPoints = nuggets.UploadChartData.Select(i => i.Value);
                    break;
                case Models.BandwidthType.DownloadOnly:
                    timePoints = nuggets.DownloadChartData.Select(toJsMilliseconds);
                    downloadPoints = nuggets.DownloadChartData.Select(i => i.Value);
                    break;
                case Models.BandwidthType.UploadOnly:
                    timePoints = nuggets.UploadChartData.Select(toJsMilliseconds);
                    uploadPoints = nuggets.UploadChartData.Select(i => i.Value);
                    break;
            }

            ViewBag.TimePoints = timePoints;
            ViewBag.DownloadPoints = downloadPoints;
            ViewBag.UploadPoints = uploadPoints;

            // SetNoStore tells browsers and proxies not to store the response, so each reload of
            // this partial fetches current figures. The other partial actions below do the same.
            Response.Cache.SetNoStore();
            return PartialView(data);
        }

        /// <summary>
        /// Chooses the lower panel. EventLog as the grid type always wins, whatever the bandwidth
        /// type. Otherwise AllBandwidth gets the combined view, and download-only or upload-only
        /// get the detailed view.
        /// </summary>
        public ActionResult Details(BandwidthData data)
        {
            PageDataHelper.UpdatePageData(HttpContext, data, PageType.Bandwidth);
            
            ActionResult result = null;
            if (data.GridType == Models.GridType.EventLog) result = PartialView("BandwidthEventLog", data);
            else if (data.BandwidthType == Models.BandwidthType.AllBandwidth) result = PartialView("AllBandwidth", data);
            else result = PartialView("DetailedBandwidth", data);

            Response.Cache.SetNoStore();
            return result;
        }

        /// <summary>
        /// Queries no statistics; the model carries only the bound data and the header label for
        /// the name column. A supplied pageSize is stored in session under "PageSize". When
        /// pageSize is absent, any earlier session value stays.
        /// </summary>
        public ActionResult BandwidthGrid(BandwidthData data, int? pageSize)
        {
            PageDataHelper.UpdatePageData(HttpContext, data, PageType.Bandwidth);

            if (pageSize.HasValue) Session["PageSize"] = pageSize.Value;

            var bandwidthGridData = new BandwidthGridData {BandwidthData = data};

            // Websites has two levels: the first sub-index labels the column as domains, and any
            // other sub-index labels it as sites. This matches the filter type that
            // ConvertBandwidthFilter picks. A grid type with no case leaves ColumnName unset.
            switch (data.GridType)
            {
                case Models.GridType.Categories:
                    bandwidthGridData.ColumnName = Resources.Resources.Category;
                    break;
                case Models.GridType.Users:
                    bandwidthGridData.ColumnName = Resources.Resources.User;
                    break;
                case Models.GridType.Websites:
                    if (data.GridSubIndex == GridSubIndex.First)
                        bandwidthGridData.ColumnName = Resources.Resources.Domain;
                    else bandwidthGridData.ColumnName = Resources.Resources.Site;
                    break;
            }

            Response.Cache.SetNoStore();
            return PartialView(bandwidthGridData);
        }
        
        /// <summary>
        /// Builds pie-chart data from the top ten entries on page one, sorted in descending order
        /// by download or upload.
        /// </summary>
        public ActionResult BandwidthDetails(BandwidthData data)
        {
            PageDataHelper.UpdatePageData(HttpContext, data, PageType.Bandwidth);
            
            DateRange dateRange = DateTimeHelper.GetDateRange(HttpContext).ToServicesDateRange();
            var pageInfo = new PageInfo {Page = 1, PageSize = 10};
            var sorting = SortColumn.Download;

            // For AllBandwidth neither case runs, and sorting stays Download.
            switch (data.BandwidthType)
            {
                case Models.BandwidthType.DownloadOnly:
                    sorting = SortColumn.Download;
                    BandwidthDataProvider.GetTotalDownloadSize(dateRange);
                    break;
                case Models.BandwidthType.UploadOnly:
                    sorting = SortColumn.Upload;
                    BandwidthDataProvider.GetTotalUploadsSize(dateRange);
                    break;
            }

            Services.Models.BandwidthType servicesBandwidthType = ConvertBandwidthType(data.BandwidthType);
            Filter filter = ConvertBandwidthFilter(data);
            filter.DateRange = dateRange;
            filter.PageInfo = pageInfo;
            filter.SortColumn = sorting;
            filter.SortOrder = SortOrder.Descending;

            IEnumerable<BandwidthStatistic> topList = BandwidthDataProvider.GetBandwidthStatistics(filter, servicesBandwidthType);

            // Each entry's share is a percentage of the total, and whatever the top ten leave
            // uncovered becomes an Others slice: 40 + 25 + 10 = 75 adds Others = 25. At a sum of
            // 100 or more no slice is added. For AllBandwidth neither case runs, so
            // ViewBag.ChartData is null.
            List<KeyValuePair<string, float>> kv = null;
            switch (data.BandwidthType)
            {
                case Models.BandwidthType.DownloadOnly:
                    kv = topList.Select(c => new KeyValuePair<string, float>(c.Name, (float)c.DownloadPercent)).ToList();
                    if (topList.Sum(c => c.DownloadPercent) < 100)
                        kv.Add(new KeyValuePair<string, float>(Resources.Resources.Others, 100 - (float)topList.Sum(c => c.DownloadPercent)));
                    break;
                case Models.BandwidthType.UploadOnly:
                    kv = topList.Select(c => new KeyValuePair<string, float>(c.Name, (float)c.UploadPercent)).ToList();
                    if (topList.Sum(c => c.UploadPercent) < 100)
                        kv.Add(new KeyValuePair<string, float>(Resources.Resources.Others, 100 - (float)topList.Sum(c => c.UploadPercent)));
                    break;
            }

            ViewBag.ChartData = kv;

            Response.Cache.SetNoStore();
            return PartialView(data);
        }

        /// <summary>
        /// Fetches the same top-ten list as BandwidthDetails (page 1, size 10) and hands only the
        /// IDs to the grid model as TopIDList. The pageSize argument affects only the session
        /// value; it does not change this query.
        /// </summary>
        public ActionResult BandwidthDetailsGrid(BandwidthData data, int? pageSize)
        {
            PageDataHelper.UpdatePageData(HttpContext, data, PageType.Bandwidth);

            if (pageSize.HasValue) Session["PageSize"] = pageSize.Value;
            DateRange dateRange = DateTimeHelper.GetDateRange(HttpContext).ToServicesDateRange();
            var pageInfo = new PageInfo {Page = 1, PageSize = 10};
            var sorting = SortColumn.Download;

            switch (data.BandwidthType)
            {
                case Models.BandwidthType.DownloadOnly:
                    sorting = SortColumn.Download;
                    break;
                case Models.BandwidthType.UploadOnly:
                    sorting = SortColumn.Upload;
                    break;
            }

            // The filter is assembled in the same order as in BandwidthDetails, so both actions
            // send identical settings to the provider.
            Services.Models.BandwidthType servicesBandwidthType = ConvertBandwidthType(data.BandwidthType);
            Filter filter = ConvertBandwidthFilter(data);
            filter.DateRange = dateRange;
            filter.PageInfo = pageInfo;
            filter.SortColumn = sorting;
            filter.SortOrder = SortOrder.Descending;

            IEnumerable<BandwidthStatistic> topList = BandwidthDataProvider.GetBandwidthStatistics(filter, servicesBandwidthType);
            
            var bandwidthDetailsGridData = new BandwidthDetailsGridData
            {
                BandwidthData = data,
                TopIDList = topList.Select(c => c.Id)
            };

            // The header label follows the same grid-type rules as BandwidthGrid.
            switch (data.GridType)
            {
                case Models.GridType.Categories:
                    bandwidthDetailsGridData.ColumnName = Resources.Resources.Category;
                    break;
                case Models.GridType.Users:
                    bandwidthDetailsGridData.ColumnName = Resources.Resources.User;
                    break;
                case Models.GridType.Websites:
                    if (data.GridSubIndex == GridSubIndex.First)
                        bandwidthDetailsGridData.ColumnName = Resources.Resources.Domain;
                    else bandwidthDetailsGridData.ColumnName = Resources.Resources.Site;
                    break;
            }

            Response.Cache.SetNoStore();
            return PartialView(bandwidthDetailsGridData);
        }
        
        /// <summary>
        /// Queries no data; it stores the session page size and renders the grid shell with the
        /// bound data.
        /// </summary>
        public ActionResult BandwidthEventLogGrid(BandwidthData data, int? pageSize)
        {
            PageDataHelper.UpdatePageData(HttpContext, data, PageType.Bandwidth);
            if (pageSize.HasValue) Session["PageSize"] = pageSize.Value;

            Response.Cache.SetNoStore();
            return PartialView(data);
        }

        /// <summary>
        /// With custom binding, the Telerik grid sends its page and sort state and displays Data
        /// exactly as given. Paging and sorting therefore happen in the provider query, and Total
        /// drives the pager.
        /// </summary>
        [GridAction(EnableCustomBinding = true)]
        public ActionResult GetBandwidthItems(GridCommand command, BandwidthData data)
        {
            DateRange dateRange = DateTimeHelper.GetDateRange(HttpContext).ToServicesDateRange();
            var pageInfo = new PageInfo {Page = command.Page, PageSize = command.PageSize};
            var sorting = SortColumn.Bandwidth;
            SortOrder sortOrder = SortOrder.Descending;

            // Only the first sort descriptor is used. With no descriptor, rows come sorted by
            // bandwidth in descending order.
            if (command.SortDescriptors.Any())
            {
                sorting = GetSortColumn(command.SortDescriptors[0].Member);
                sortOrder = command.SortDescriptors[0].SortDirection.GetSortOrder();
            }

            Services.Models.BandwidthType servicesBandwidthType = ConvertBandwidthType(data.BandwidthType);
            Filter filter = ConvertBandwidthFilter(data);
            filter.DateRange = dateRange;
            filter.PageInfo = pageInfo;
            filter.SortColumn = sorting;
            filter.SortOrder = sortOrder;

            IEnumerable<BandwidthStatistic> items =
                BandwidthDataProvider.GetBandwidthStatistics(filter, servicesBandwidthType);

            // This is the one-based number of the first row on the page. Page 3 with 20 rows per
            // page gives (3-1)*20+1 = 41, so the rows are numbered 41 to 60.
            int startIndex = (command.Page - 1) * command.PageSize + 1;

            // Percentages are formatted with two decimals and a trailing " %", so 12.3 becomes
            // "12.30 %". Sizes go through ToSizeString.
            IEnumerable<BandwidthGridViewModel> viewData = items.Select((u, i) => new BandwidthGridViewModel
            {
                Index = startIndex + i,
                Bandwidth = u.Bandwidth.ToSizeString(),
                BandwidthPercentage = string.Format("{0:0.00} %", u.BandwidthPercent),
                Download = u.Download.ToSizeString(),
                DownloadPercentage = string.Format("{0:0.00} %", u.DownloadPercent),
                ID = u.Id,
                Name = u.Name,
                Upload = u.Upload.ToSizeString(),
                UploadPercentage = string.Format("{0:0.00} %", u.UploadPercent)
            });

            // Total comes from a separate count query with the same filter. The pager therefore
            // reflects every matching row, not just this page.
            var model = new GridModel
            {
                Data = viewData,
                Total = BandwidthDataProvider.GetCount(filter, servicesBandwidthType)
            };
            return PartialView(model);
        }

        /// <summary>
        /// Like GetBandwidthItems, but the grid has a single value column that shows download or
        /// upload depending on the bandwidth type.
        /// </summary>
        [GridAction(EnableCustomBinding = true)]
        public ActionResult GetBandwidthDetailItems(GridCommand command, BandwidthData data)
        {
            DateRange dateRange = DateTimeHelper.GetDateRange(HttpContext).ToServicesDateRange();
            var pageInfo = new PageInfo { Page = command.Page, PageSize = command.PageSize };
            var sorting = SortColumn.Bandwidth;
            SortOrder sortOrder = SortOrder.Descending;

            if (command.SortDescriptors.Any())
            {
                // The sort column depends on the bandwidth type as well as on the column name,
                // because one grid column holds either figure.
                sorting = GetDetailSortColumn(command.SortDescriptors[0].Member, data.BandwidthType);
                sortOrder = command.SortDescriptors[0].SortDirection.GetSortOrder();
            }

            Services.Models.BandwidthType servicesBandwidthType = ConvertBandwidthType(data.BandwidthType);
            Filter filter = ConvertBandwidthFilter(data);
            filter.DateRange = dateRange;
            filter.PageInfo = pageInfo;
            filter.SortColumn = sorting;
            filter.SortOrder = sortOrder;

            IEnumerable<BandwidthStatistic> items =
                BandwidthDataProvider.GetBandwidthStatistics(filter, servicesBandwidthType);

            int startIndex = (command.Page - 1) * command.PageSize + 1;
            IEnumerable<BandwidthDetailsGridViewModel> viewData = null;

            // DownloadOnly shows download size and percentage. Every other type, AllBandwidth
            // included, shows upload figures.
            if (data.BandwidthType == Models.BandwidthType.DownloadOnly)
                viewData = items.Select((u, i) => new BandwidthDetailsGridViewModel
                {
                    Index = startIndex + i,
                    ID = u.Id,
                    Name = u.Name,
                    UploadDownload = u.Download.ToSizeString(),
                    DownloadUploadPercentage = string.Format("{0:0.00} %", u.DownloadPercent)
                });
            else
                viewData = items.Select((u, i) => new BandwidthDetailsGridViewModel
                {
                    Index = startIndex + i,
                    ID = u.Id,
                    Name = u.Name,
                    UploadDownload = u.Upload.ToSizeString(),
                    DownloadUploadPercentage = string.Format("{0:0.00} %", u.UploadPercent)
                });

            var model = new GridModel
            {
                Data = viewData,
                Total = BandwidthDataProvider.GetCount(filter, servicesBandwidthType)
            };
            return PartialView(model);
        }
        
        /// <summary>
        /// Lists individual web requests for the event log. By default they are sorted by time in
        /// descending order.
        /// </summary>
        [GridAction(EnableCustomBinding = true)]
        public ActionResult GetBandwidthEventLog(GridCommand command, BandwidthData data)
        {
            var dateRange = DateTimeHelper.GetDateRange(HttpContext).ToServicesDateRange();
            var pageInfo = new PageInfo {Page = command.Page, PageSize = command.PageSize};
            SortColumn sorting = SortColumn.Time;
            SortOrder sortOrder = SortOrder.Descending;

            if (command.SortDescriptors.Any())
            {
                sorting = GetEventLogSortColumn(command.SortDescriptors[0].Member);
                sortOrder = command.SortDescriptors[0].SortDirection.GetSortOrder();
            }

            Services.Models.BandwidthType servicesBandwidthType = ConvertBandwidthType(data.BandwidthType);
            Filter filter = ConvertBandwidthFilter(data);
            filter.DateRange = dateRange;
            filter.PageInfo = pageInfo;
            filter.SortColumn = sorting;
            filter.SortOrder = sortOrder;

            // The constraint follows the bandwidth type. DownloadOnly and UploadOnly each select
            // their own constraint, and All keeps None.
            var constraints = BandwidthConstraints.None;
            if (servicesBandwidthType == Services.Models.BandwidthType.DownloadOnly)
                constraints = BandwidthConstraints.NonZeroDownloadOnly;
            if (servicesBandwidthType == Services.Models.BandwidthType.UploadOnly)
                constraints = BandwidthConstraints.NonZeroUploadOnly;

            IEnumerable<WebRequestData> webRequests = BandwidthDataProvider.GetWebRequests(filter, Services.Models.PageType.All,
                                                                                      constraints);
            int startIndex = (command.Page - 1)*command.PageSize + 1;

            IEnumerable<BandwidthEventLogViewModel> viewData = null;

            // A blank IP name shows NA. The query string is cut at the first '?', so "/a/b?x=1"
            // gives "/a/b" while URL keeps the full text. Time uses the timestamp's default
            // ToString format.
            viewData = webRequests.Select((u, i) => new BandwidthEventLogViewModel
            {
                Index = startIndex + i,
                Download = u.BytesDownloaded.ToSizeString(),
                IP = string.IsNullOrWhiteSpace(u.Ip.Name) ? Resources.Resources.NA : u.Ip.Name,
                Time = u.Timestamp.ToString(),
                Upload = u.BytesUploaded.ToSizeString(),
                URL = u.URL,
                UrlWithoutQueryString = u.URL.IndexOf('?') < 0 ? u.URL : u.URL.Substring(0, u.URL.IndexOf('?')),
                User = u.User.Name
            });

            // Count() walks the returned page. The total count query is passed as a delegate, so
            // it runs only if PagingHelper invokes it.
            var itemsCount = PagingHelper.GetItemsCount(pageInfo, webRequests.Count(),
                                                        () => BandwidthDataProvider.GetCount(filter, servicesBandwidthType));

            var model = new GridModel
            {
                Data = viewData,
                Total = itemsCount
            };
            return PartialView(model);
        }

        /// <summary>
        /// Maps the UI time scale to the services one. Default and any value without a case both
        /// give Day.
        /// </summary>
        private static TimeScale ConvertTimeScale(Models.TimeScale option)
        {
            var scale = TimeScale.Day;
            switch (option)
            {
                case Models.TimeScale.Hour:
                    scale = TimeScale.Hour;
                    break;
                case Models.TimeScale.Default:
                case Models.TimeScale.Day:
                    scale = TimeScale.Day;
                    break;
                case Models.TimeScale.Week:
                    scale = TimeScale.Week;
                    break;
                case Models.TimeScale.Month:
                    scale = TimeScale.Month;
                    break;
            }

            return scale;
        }

        /// <summary>
        /// Copies the drill-down IDs and the search text into a new filter. Callers then add the
        /// date range, paging and sort settings. ViewDataForUsers comes from
        /// HttpContext.CanViewDataFor with this controller's AuthorizationService.
        /// </summary>
        private Filter ConvertBandwidthFilter(BandwidthData data)
        {
            var filter = new Filter
            {
                CategoryId = data.CategoryID,
                DomainId = data.DomainID,
                Name = data.SearchText,
                SiteId = data.SiteID,
                UserId = data.UserID,
                ViewDataForUsers = HttpContext.CanViewDataFor(AuthorizationService)
            };

            // The grid type selects the filter type sent to the provider. Websites splits into
            // domains or sites by sub-index, and a grid type with no case leaves Type at its
            // default.
            switch (data.GridType)
            {
                case Models.GridType.Categories:
                    filter.Type = FilterType.TopCategory;
                    break;
                case Models.GridType.Websites:
                    if (data.GridSubIndex == GridSubIndex.First)
                        filter.Type = FilterType.TopDomain;
                    else filter.Type = FilterType.TopSite;
                    break;
                case Models.GridType.Users:
                    filter.Type = FilterType.TopUser;
                    break;
                case Models.GridType.EventLog:
                    filter.Type = FilterType.BandwidthLog;
                    break;
            }

            return filter;
        }

        /// <summary>
        /// Maps the UI bandwidth type one-to-one. Any value without a case falls back to All.
        /// </summary>
        private static Services.Models.BandwidthType ConvertBandwidthType(Models.BandwidthType bandwidthType)
        {
            var convertedBandwidthType = Services.Models.BandwidthType.All;
            switch (bandwidthType)
            {
                case Models.BandwidthType.AllBandwidth:
                    convertedBandwidthType = Services.Models.BandwidthType.All;
                    break;
                case Models.BandwidthType.DownloadOnly:
                    convertedBandwidthType = Services.Models.BandwidthType.DownloadOnly;
                    break;
                case Models.BandwidthType.UploadOnly:
                    convertedBandwidthType = Services.Models.BandwidthType.UploadOnly;
                    break;
            }

            return convertedBandwidthType;
        }

        /// <summary>
        /// Maps grid column member names to sort columns. A value column and its percentage column
        /// sort by the same column. An unknown name, or a null one, gives Bandwidth.
        /// </summary>
        private static SortColumn GetSortColumn(string column)
        {
            SortColumn sortBy = SortColumn.Bandwidth;
            switch (column)
            {
                case "Name":
                    sortBy = SortColumn.Name;
                    break;
                case "Bandwidth":
                case "BandwidthPercentage":
                    sortBy = SortColumn.Bandwidth;
                    break;
                case "Download":
                case "DownloadPercentage":
                    sortBy = SortColumn.Download;
                    break;
                case "Upload":
                case "UploadPercentage":
                    sortBy = SortColumn.Upload;
                    break;
            }

            return sortBy;
        }

        /// <summary>
        /// Name sorts by name. Both the value column and the percentage column sort by download for
        /// DownloadOnly and by upload for any other type. Unknown names give Bandwidth.
        /// </summary>
        private static SortColumn GetDetailSortColumn(string column, Models.BandwidthType type)
        {
            SortColumn sortBy = SortColumn.Bandwidth;
            switch (column)
            {
                case "Name":
                    sortBy = SortColumn.Name;
                    break;
                case "UploadDownload":
                case "DownloadUploadPercentage":
                    if (type == Models.BandwidthType.DownloadOnly)
                        sortBy = SortColumn.Download;
                    else
                        sortBy = SortColumn.Upload;
                    break;
            }
            return sortBy;
        }

        /// <summary>
        /// Maps event log column names to sort columns. An unknown name gives Time, which matches
        /// the default order of GetBandwidthEventLog.
        /// </summary>
        private static SortColumn GetEventLogSortColumn(string column)
        {
            SortColumn sortBy = SortColumn.Time;
            switch (column)
            {
                case "URL":
                    sortBy = SortColumn.URL;
                    break;
                case "Time":
                    sortBy = SortColumn.Time;
                    break;
                case "User":
                    sortBy = SortColumn.User;
                    break;
                case "IP":
                    sortBy = SortColumn.IP;
                    break;
                case "Download":
                    sortBy = SortColumn.Download;
                    break;
                case "Upload":
                    sortBy = SortColumn.Upload;
                    break;
            }

            return sortBy;
        }
    }
}
