/*
 * Serves the dashboard overview page: Index chooses where the user lands based on their
 * permissions and stores the requested date range in the HTTP context. The child actions that
 * render the page's panels read that range back. Trend charts, top entities, nuggets and alerts
 * query the injected data provider. The chart and nugget panels, and the top-entities helper, also
 * filter by the set of users whose data the caller may view. License and product status come from
 * the base-class services. After a full, non-AJAX result executes, OnResultExecuted sets a named
 * machine-wide event so that an outside process waiting on it learns the UI has been served.
 */
using AutoMapper;
using LANDETRO.WebMonitor.UI.Areas.Dashboard.Models;
using LANDETRO.WebMonitor.UI.Common;
using LANDETRO.WebMonitor.UI.Infrastructure;
using LANDETRO.WebMonitor.UI.Models;
using LANDETRO.WebMonitor.UI.Services;
using LANDETRO.WebMonitor.UI.Services.DataProvider;
using LANDETRO.WebMonitor.UI.Services.Models;
using MvcMiniProfiler;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Web;
using System.Web.Configuration;
using System.Web.Mvc;
using ControllerBase = LANDETRO.WebMonitor.UI.Infrastructure.ControllerBase;
using DateRange = LANDETRO.WebMonitor.UI.Services.Models.DateRange;
using Filter = LANDETRO.WebMonitor.UI.Services.Models.Filter;
using HelpersAuthorizationHelper = LANDETRO.WebMonitor.UI.Helpers.AuthorizationHelper;
using HelpersConverter = LANDETRO.WebMonitor.UI.Helpers.Converter;
using HelpersDateTimeHelper = LANDETRO.WebMonitor.UI.Helpers.DateTimeHelper;

namespace LANDETRO.WebMonitor.UI.Areas.Dashboard.Controllers
{
    public class OverviewController : ControllerBase
    {
        /// <summary>
        /// Event name that OnResultExecuted opens or creates; the Global\ prefix puts it in the
        /// global kernel namespace, so processes in other sessions can reach the same event.
        /// </summary>
        private const string uiEventName = @"Global\WebMonitor0716BDA1-B5DB-4883-97E9-AEDB37A817C4Event";
        /// <summary>
        /// Source of every statistic the panels show; injected once and shared by all actions of
        /// this controller instance.
        /// </summary>
        private DashboardOverviewPageDataProvider dataProvider;

        public OverviewController(DashboardOverviewPageDataProvider dataProvider)
        {
            this.dataProvider = dataProvider;
        }

        public ActionResult Index(JSDateRange jsDateRange)
        {
            // The rendered page depends on the caller's permissions and chosen range, so responses
            // are marked not to be stored by caches.
            Response.Cache.SetNoStore();

            // Permissions are tried in a fixed order: dashboards, then starred reports, then
            // licensing settings, then a static unauthorized page; the first one the user holds
            // decides the response.
            if (HelpersAuthorizationHelper.CanViewDashboards(HttpContext, AuthorizationService))
            {
                // The child actions below call GetDateRange rather than taking a range parameter,
                // so this must run before the view renders them.
                HelpersDateTimeHelper.SetDateRange(HttpContext, jsDateRange);
                return View();
            }
            else if (HelpersAuthorizationHelper.CanViewReports(HttpContext, AuthorizationService))
            {
                return RedirectToActionPermanent("Index", "Starred", new { area = "Reports" });
            }
            else if (HelpersAuthorizationHelper.CanViewSettings(HttpContext, AuthorizationService))
            {
                return RedirectToActionPermanent("Index", "Licensing", new { area = "Settings" });
            }
            else
            {
                return Redirect("~/UserPages/Unauthorized.html");
            }
        }

        [ChildActionOnly]
        [ViewDashboardAuthorize]
        public ActionResult TrendsChart(int? type)
        {
            // A missing type throws ArgumentNullException and a negative one throws
            // ArgumentOutOfRangeException. A non-negative value that matches no case leaves only
            // Type and ChartType set.
            if (!type.HasValue)
                throw new ArgumentNullException();

            if (type < 0 && type != null)
                throw new ArgumentOutOfRangeException();

            var dateRange = HelpersDateTimeHelper.GetDateRange(HttpContext).ToServicesDateRange();
            var canViewDataFor = HelpersAuthorizationHelper.CanViewDataFor(HttpContext, AuthorizationService);
            var filter = new Filter
            {
                DateRange = dateRange,
                ViewDataForUsers = canViewDataFor
            };

            OverviewChartPanelViewModel dataToDisplay = new OverviewChartPanelViewModel();
            OverviewType overviewType = (OverviewType)type.Value;
            dataToDisplay.Type = overviewType;
            dataToDisplay.ChartType = "Day";
            // The granularity follows the span length: a 90-day range gives "Month", while exactly
            // 60 days stays "Day".
            if ((dateRange.EndDate - dateRange.StartDate).TotalDays > 60)
            {
                dataToDisplay.ChartType = "Month";
            }
            switch (overviewType)
            {
                case OverviewType.ByActivity:
                    {
                        dataToDisplay.Title = "Activity";
                        filter.Info = StatisticInfo.ByActivity;
                        var items = dataProvider.GetUsageTrends(filter);
                        // Each bucket key becomes milliseconds after Constants.JsMinDate shifted
                        // by the local UTC offset in force at that key. For example, at +120
                        // minutes the reference moves two hours later before subtracting, so the
                        // result is a UTC-based timestamp for the chart script.
                        dataToDisplay.TimePoints = items.Select(bcd => (bcd.Item1.Key - Constants.JsMinDate.AddMinutes(TimeZone.CurrentTimeZone.GetUtcOffset(bcd.Item1.Key).TotalMinutes)).TotalMilliseconds);
                        // Series1 and Series2 take Item1 and Item2 values of the same items, so
                        // they stay index-aligned with TimePoints.
                        dataToDisplay.Series1 = items.Select(t => t.Item1.Value);
                        dataToDisplay.Series2 = items.Select(t => t.Item2.Value);
                    }
                    break;
                case OverviewType.ByBandwidth:
                    {
                        dataToDisplay.Title = "Bandwidth";
                        filter.Info = StatisticInfo.ByBandwidth;
                        var items = dataProvider.GetUsageTrends(filter);
                        dataToDisplay.TimePoints = items.Select(bcd => (bcd.Item1.Key - Constants.JsMinDate.AddMinutes(TimeZone.CurrentTimeZone.GetUtcOffset(bcd.Item1.Key).TotalMinutes)).TotalMilliseconds);
                        dataToDisplay.Series1 = items.Select(t => t.Item1.Value);
                        dataToDisplay.Series2 = items.Select(t => t.Item2.Value);
                    }
                    break;
                case OverviewType.BySearches:
                    {
                        dataToDisplay.Title = "Searches";
                        filter.Info = StatisticInfo.BySearches;
                        // Searches fills only Series1; Series2 keeps whatever the view model holds
                        // by default.
                        var items = dataProvider.GetUsageTrends(filter);
                        dataToDisplay.TimePoints = items.Select(bcd => (bcd.Item1.Key - Constants.JsMinDate.AddMinutes(TimeZone.CurrentTimeZone.GetUtcOffset(bcd.Item1.Key).TotalMinutes)).TotalMilliseconds);
                        dataToDisplay.Series1 = items.Select(t => t.Item1.Value);
                    }
                    break;
            }

            return PartialView(dataToDisplay);
        }

        [ChildActionOnly]
        [ViewDashboardAuthorize]
        public ActionResult TopEntities(FilterType type)
        {
            var dateRange = HelpersDateTimeHelper.GetDateRange(HttpContext).ToServicesDateRange();
            // Top entities use the stored range; the filtering by viewable users happens inside
            // the helper.
            var chartData = GetTopEntitiesChartData(type, dateRange);

            return PartialView(chartData);
        }

        [ChildActionOnly]
        [ViewDashboardAuthorize]
        public ActionResult LightDatabaseAlert()
        {
            var licenseInfo = LicensingService.GetLicenseInformation();
            // The view decides from this flag alone whether to show the alert.
            ViewBag.ShowLightDatabaseAlert = licenseInfo.EnginesDownloadRequired;
            return PartialView();
        }

        [ViewDashboardAuthorize]
        [AjaxOnly]
        public ActionResult TaskList()
        {
            // Select is lazy, so each service alert is mapped to TaskItem only when the partial
            // view enumerates the model.
            var model = StartupTasksAlertService.GetStartUpTasksAlertList().Select(item => Mapper.Map<TaskItem>(item));

            // The task list changes as tasks are dismissed, so it is kept out of caches.
            Response.Cache.SetNoStore();
            return PartialView(model);
        }

        [AjaxOnly]
        [ViewDashboardAuthorize]
        public void DismissTask(string taskId)
        {
            // Returns nothing; MVC answers a void action with an empty result, so the AJAX caller
            // gets no body.
            StartupTasksAlertService.DismissStartUpTaskAlert(taskId);
        }

        [ChildActionOnly]
        [ViewDashboardAuthorize]
        public ActionResult Alerts()
        {
            // Alerts are filtered only by date range, not by the viewable-user set used by the
            // other panels.
            var alerts = dataProvider.GetAlerts(HelpersDateTimeHelper.GetDateRange(HttpContext).ToServicesDateRange()).Select(a => Mapper.Map<LANDETRO.WebMonitor.UI.Areas.Dashboard.Models.AlertLog>(a));
            return PartialView(alerts);
        }

        [ChildActionOnly]
        [ViewDashboardAuthorize]
        public ActionResult MonitorNuggets()
        {
            DateRange dateRange = HelpersDateTimeHelper.GetDateRange(HttpContext).ToServicesDateRange();
            Filter filter = new Filter { DateRange = dateRange };
            IEnumerable<long> canViewDataFor = HelpersAuthorizationHelper.CanViewDataFor(HttpContext, AuthorizationService);
            filter.ViewDataForUsers = canViewDataFor;

            OverviewMonitorNuggets nuggets = dataProvider.GetOverviewMonitorNuggets(filter);
            // The license flag is not part of the mapped data and is filled in separately by the
            // sibling nugget actions.
            MonitorNuggets monitorNuggets = Mapper.Map<MonitorNuggets>(nuggets);
            return PartialView(monitorNuggets);
        }

        [ChildActionOnly]
        [ViewDashboardAuthorize]
        public ActionResult SecurityNuggets()
        {
            DateRange dateRange = HelpersDateTimeHelper.GetDateRange(HttpContext).ToServicesDateRange();
            Filter filter = new Filter { DateRange = dateRange };
            IEnumerable<long> canViewDataFor = HelpersAuthorizationHelper.CanViewDataFor(HttpContext, AuthorizationService);
            filter.ViewDataForUsers = canViewDataFor;

            OverviewSecurityNuggets nuggets = dataProvider.GetOverviewSecurityNuggets(filter);
            SecurityNuggets securityNuggets = Mapper.Map<SecurityNuggets>(nuggets);
            LicenseInformation licenseInformation = LicensingService.GetLicenseInformation();
            // Set after mapping so the license state overrides anything the mapper produced for
            // this property.
            securityNuggets.IsWebSecurityActive = licenseInformation.IsWebSecurityActive;

            return PartialView(securityNuggets);
        }

        [ChildActionOnly]
        [ViewDashboardAuthorize]
        public ActionResult FilterNuggets()
        {
            DateRange dateRange = HelpersDateTimeHelper.GetDateRange(HttpContext).ToServicesDateRange();
            Filter filter = new Filter { DateRange = dateRange };
            IEnumerable<long> canViewDataFor = HelpersAuthorizationHelper.CanViewDataFor(HttpContext, AuthorizationService);
            filter.ViewDataForUsers = canViewDataFor;

            OverviewFilterNuggets nuggets = dataProvider.GetOverviewFilterNuggets(filter);
            FilterNuggets filterNuggets = Mapper.Map<FilterNuggets>(nuggets);
            LicenseInformation licenseInformation = LicensingService.GetLicenseInformation();
            filterNuggets.IsWebFilteringActive = licenseInformation.IsWebFilteringActive;
            return PartialView(filterNuggets);
        }

        [ChildActionOnly]
        [ViewDashboardAuthorize]
        public ActionResult WebsiteLookup()
        {
            return PartialView();
        }

        [ViewDashboardAuthorize]
        [HttpPost]
        public ActionResult GetWebsiteCategoryAndReputationIndex(string url)
        {
            // Item1 holds the category name and Item2 the numeric reputation index.
            Tuple<string, int> webCategorization = GeneralSettingsService.GetWebsiteCategoryAndReputationIndex(url);
            string category = webCategorization.Item1;
            int reputationIndex = webCategorization.Item2;
            string reputationIndicator = string.Empty;
            // Each threshold is an exclusive lower bound: 81 and up is well known, 61–80 benign,
            // 41–60 generally benign, 21–40 suspicious, and 20 or below high risk. For example, 60
            // falls to generally benign.
            if (reputationIndex > 80)
            {
                reputationIndicator = Resources.Resources.WebCategorizationWellKnown;
            }
            else if (reputationIndex > 60)
            {
                reputationIndicator = Resources.Resources.WebCategorizationBenign;
            }
            else if (reputationIndex > 40)
            {
                reputationIndicator = Resources.Resources.WebCategorizationGenerallyBenign;
            }
            else if (reputationIndex > 20)
            {
                reputationIndicator = Resources.Resources.SuspiciousText;
            }
            else
            {
                reputationIndicator = Resources.Resources.WebCategorizationHighRisk;
            }
            // The key is ReputationIdicator exactly as written, and client script must read that
            // name. Json without AllowGet suffices because the action accepts only POST.
            return Json(new
            {
                Category = category,
                ReputationIndex = reputationIndex,
                ReputationIdicator = reputationIndicator
            });
        }

        [ChildActionOnly]
        [ViewDashboardAuthorize]
        public ActionResult ProductStatus()
        {
            LicenseInformation licenseInformation = LicensingService.GetLicenseInformation();
            Services.Models.ProductStatus productStatus = ProductStatusService.GetProductStatus();
            // The date is formatted as a short string here and parsed back below, both under the
            // current culture.
            string licenseStartString = licenseInformation.SubscriptionStart.ToShortDateString();
            int licensedSeats = 0;
            // A blank seat count becomes -1. A non-blank value that fails to parse leaves
            // TryParse's 0.
            if (!string.IsNullOrWhiteSpace(licenseInformation.TotalUserLicenses))
            {
                int.TryParse(licenseInformation.TotalUserLicenses, out licensedSeats);
            }
            else
            {
                licensedSeats = -1;
            }

            // UsedSeats falls back to 0 only when blank; a non-numeric value makes Convert.ToInt32
            // throw. LicenseStart falls back to today when the formatted string is blank.
            LANDETRO.WebMonitor.UI.Areas.Dashboard.Models.ProductStatus model = new LANDETRO.WebMonitor.UI.Areas.Dashboard.Models.ProductStatus
            {
                WebFilter = licenseInformation.IsWebFilteringActive,
                WebSecurity = licenseInformation.IsWebSecurityActive,
                ValidLicense = licenseInformation.IsValid,
                LicensedSeats = licensedSeats,
                UsedSeats = !string.IsNullOrWhiteSpace(licenseInformation.UsedUserLicenses) ? Convert.ToInt32(licenseInformation.UsedUserLicenses) : 0,
                LicenseStart = !string.IsNullOrWhiteSpace(licenseStartString) ? DateTime.Parse(licenseStartString).Date : DateTime.Today,
                LicenseExpiry = HelpersConverter.ConvertSubscriptionInfoToDate(licenseInformation.Subscription),
                ProductVersion = licenseInformation.ProductVersion,
                BuildVersion = licenseInformation.BuildVersion,
                NewBuildAvailable = productStatus.NewBuildAvailable,
                NewBuildIsMajor = productStatus.NewBuildIsMajor,
                NewBuildProductVersion = productStatus.NewBuildProductVersion,
                NewBuildVersion = productStatus.NewBuildVersion,
                NewBuildUrl = productStatus.NewBuildUrl,

            };
            return PartialView(model);
        }

        /// <summary>
        /// Runs after every action's result has executed, including child actions, which the check
        /// below excludes.
        /// </summary>
        protected override void OnResultExecuted(ResultExecutedContext filterContext)
        {
            base.OnResultExecuted(filterContext);

            // Only top-level, non-AJAX requests signal the event, so a page with many child panels
            // sets it once; Index's redirects count too.
            if (!filterContext.IsChildAction && !Request.IsAjaxRequest())
            {
                try
                {
                    // Grants the built-in Users group full control, so processes running under
                    // other accounts can open and wait on the event.
                    var builtinUsersSid = new System.Security.Principal.SecurityIdentifier(System.Security.Principal.WellKnownSidType.BuiltinUsersSid, null);
                    var ewar = new System.Security.AccessControl.EventWaitHandleAccessRule(builtinUsersSid, System.Security.AccessControl.EventWaitHandleRights.FullControl, System.Security.AccessControl.AccessControlType.Allow);
                    var wSec = new System.Security.AccessControl.EventWaitHandleSecurity();
                    wSec.AddAccessRule(ewar);
                    bool createdNew = false;
                    // This opens the event if it exists or creates it unsignaled. With AutoReset,
                    // Set releases one waiter and then resets; if nobody is waiting, the event
                    // stays signaled until one does. Disposing closes only this handle.
                    using (var evtUI = new EventWaitHandle(false, EventResetMode.AutoReset, uiEventName, out createdNew, wSec))
                    {
                        evtUI.Set();
                    }
                }
                catch (UnauthorizedAccessException ex)
                {
                    // Access-denied failures are logged as Information and all others as Warning.
                    // Neither is rethrown, so the already executed response is unaffected.
                    Log.Trace.TraceEvent(System.Diagnostics.TraceEventType.Information, 0, "Synchronization with SplashScreen failed: {0}", ex);
                }
                catch (Exception ex)
                {
                    Log.Trace.TraceEvent(System.Diagnostics.TraceEventType.Warning, 0, "Unhaldled exception during synchronization with SplashScreen: {0}", ex);
                }
            }
        }

        /// <summary>
        /// Builds a filter for the first page of 10 entities within the range and viewable users,
        /// then turns their request counts into percentage shares for a chart.
        /// </summary>
        private IEnumerable<KeyValuePair<string, float>> GetTopEntitiesChartData(FilterType filterType, DateRange dateRange)
        {
            var canViewDataFor = HelpersAuthorizationHelper.CanViewDataFor(HttpContext, AuthorizationService);
            var filter = new Filter
            {
                DateRange = dateRange,
                PageInfo = new PageInfo
                {
                    Page = 1,
                    PageSize = 10
                },
                ViewDataForUsers = canViewDataFor
            };
            filter.Type = filterType;
            // Reputation and Blocked both sort ascending, and Blocked alone uses block statistics.
            // Every other type ranks by activity with the filter's default sort order.
            if (filterType == FilterType.Reputation)
            {
                filter.SortOrder = SortOrder.Ascending;
            }
            if (filterType == FilterType.Blocked)
            {
                filter.Info = StatisticInfo.ByBlocked;
                filter.SortOrder = SortOrder.Ascending;
            }
            else
            {
                filter.Info = StatisticInfo.ByActivity;
            }

            // Get the top N entities based on the filter set
            var entitiesStatistics = filterType == FilterType.Blocked ? dataProvider.GetEntitiesStatisticsByBlocked(filter, false) : dataProvider.GetEntitiesStatisticsByActivity(filter);
            // Shares are computed against the total of the fetched entities, entries at or below
            // 1% are dropped, and the rest are renormalized. For example, counts 50, 30, 19 and 1
            // total 100, so the 1% entry goes and the others become 50.5, 30.3 and 19.2 of 99.
            var topEntitiesRequests = entitiesStatistics.Sum(c => c.RequestCount);
            entitiesStatistics = entitiesStatistics.Where(c => c.RequestCount * 1.0f / topEntitiesRequests * 100.0f > 1);
            topEntitiesRequests = entitiesStatistics.Sum(c => c.RequestCount);

            // After renormalizing, the returned percentages add up to about 100 across the kept
            // entities.
            return entitiesStatistics.Select(c => new KeyValuePair<string, float>(c.Name, c.RequestCount * 1.0f / topEntitiesRequests * 100.0f));
        }
    }
}
