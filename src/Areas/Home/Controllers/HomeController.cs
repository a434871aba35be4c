/*
 * Drives the home dashboard. Index is the entry point and routes each visitor: first to
 * post-install setup if that is unfinished, then to the dashboard, settings or reports depending
 * on the first permission found, and otherwise to a language-specific Unauthorized page. Every
 * other public action is guarded by ViewDashboardAuthorize and builds one widget's view model from
 * service calls. The private helpers turn raw byte counts into unit strings and user counts into
 * singular or plural text. BandwidthWidget and GetChartData share one bandwidth computation, so
 * the partial view and the JSON chart receive the same figures.
 */
namespace LANDETRO.WebMonitor.UI.Areas.Home.Controllers
{
    using AutoMapper;
    using Helpers;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Web;
    using System.Web.Mvc;
    using Infrastructure;
    using static Infrastructure.Log;
    using LANDETRO.WebMonitor.UI.Areas.Home.Models;
    using Models;
    using Services.Models;
    using TopEntity = LANDETRO.WebMonitor.UI.Areas.Home.Models.TopEntity;
    using TopMetric = LANDETRO.WebMonitor.UI.Areas.Home.Models.TopMetric;
    using WebSecurityStatus = LANDETRO.WebMonitor.UI.Areas.Home.Models.WebSecurityStatus;

    public class HomeController : Infrastructure.ControllerBase
    {
        //
        // GET: /Home/Home/
        public ActionResult Index()
        {
            // Workaround: disable browser caching as on Kendo grid page-size change the browser shows
            // non-user-friendly files from its cache. Such workaround will make server send us correct page every time.
            // Correct file will be sent via ~25kB extra from server, but extra bandwidth is better than defective behaviour.
            Response.Cache.SetNoStore();

            // This runs before any permission check, so even a fully authorized user is sent to
            // the PostInstall setup page until setup is finished.
            if (!GeneralSettingsService.IsWebMonPostInstallFinished())
            {
                //If the configuration has not been completed, display a custom page.
                return RedirectToAction("Index", "PostInstall", new { area = "Settings" });
            }

            // The order of these checks sets precedence. A user allowed both dashboards and
            // settings gets the dashboard, and settings wins over reports. Both fallbacks issue
            // permanent (301) redirects.
            if (AuthorizationHelper.CanViewDashboards(HttpContext, this.AuthorizationService))
            {
                return View();
            }
            if (AuthorizationHelper.CanViewSettings(HttpContext, this.AuthorizationService))
            {
                return RedirectToActionPermanent("Index", "PolicySettings", new { area = "Manage" });
            }
            if (AuthorizationHelper.CanViewReports(HttpContext, this.AuthorizationService))
            {
                return RedirectToActionPermanent("Index", "Reports", new { area = "Reports" });
            }

            // The stored language setting is mapped to the UI LanguageCode enum, and the enum
            // member's name becomes the folder under ~/UserPages that holds the Unauthorized page.
            var language = Mapper.Map<UI.Models.LanguageCode>(GeneralSettingsService.GetSettingsOptions().Language);

            return Redirect(Path.Combine("~/UserPages/", language.ToString(), "Unauthorized.html"));
        }

        /// <summary>
        /// Gets the partial view of the Monitor Status widget.
        /// </summary>
        /// <returns>A view model containing the current, total and peak web users.</returns>
        [ViewDashboardAuthorize]
        public PartialViewResult MonitorStatus()
        {
            // A single service call supplies all four session figures, which are copied across
            // unchanged.
            var webSessionData = JustInTimeService.GetWebSessionsData();
            var status = new MonitorStatus
            {
                CurrentWebSessions = webSessionData.CurrentWebSessions,
                PeakWebSessions = webSessionData.PeakWebSessions,
                TotalWebSessions = webSessionData.TotalWebSessions,
                PeakWebSessionsTimeStamp = webSessionData.PeakWebSessionsTimeStamp
            };
            return PartialView(status);
        }

        /// <summary>
        /// Gets the partial view of the Bandwidth Trends widget.
        /// </summary>
        /// <returns>A view model containing the total upload, total download, uploading throughput and download throughput and latency.</returns>
        [ViewDashboardAuthorize]
        public PartialViewResult BandwidthTrends()
        {
            // Totals are formatted with plain size units. The two throughputs pass true, so they
            // get per-second units. Latency stays a raw number.
            var trends = JustInTimeService.GetBandwidthData();
            var bandwidth = new BandwidthTrends
            {
                TotalDownload = ToBandwidthUnitsOfMeasure(trends.TotalDownload),
                TotalUpload = ToBandwidthUnitsOfMeasure(trends.TotalUpload),
                DownloadThroughput = ToBandwidthUnitsOfMeasure(trends.DownloadThroughput, true),
                UploadThroughput = ToBandwidthUnitsOfMeasure(trends.UploadThroughput, true),
                Latency = trends.LatencyValue
            };

            return PartialView(bandwidth);
        }

        [ViewDashboardAuthorize]
        public PartialViewResult OverviewStatus()
        {
            // The flag is read from the general settings that SetLicenseOverviewAsDefault writes.
            var status = new OverviewStatus
            {
                IsLicenseVisible = GeneralSettingsService.GetShowLicenseOverviewStatisticsAsDefault()
            };
            return PartialView(status);
        }

        /// <summary>
        /// Gets the partial view of the Notifications widget.
        /// </summary>
        /// <returns>A view model containing the list of notifications.</returns>
        [ViewDashboardAuthorize]
        public PartialViewResult NotificationWidget()
        {
            // The total and the list come from two separate calls. The total counts every
            // notification, while the list keeps only the text of the 12 most recent by date.
            var messages = new NotifcationOverview
            {
                TotalNotifications = NotificationCenterService.GetAllNotificationsCount(),
                Messages = NotificationCenterService.GetTopNotifications(12,
                    SortColumn.DateTime).Select(n => n.Message)
            };

            return PartialView(messages);
        }

        /// <summary>
        /// Gets the partial view of the Policies widget.
        /// </summary>
        /// <returns>A view model containing the list of policies.</returns>
        [ViewDashboardAuthorize]
        public PartialViewResult PoliciesWidget()
        {
            // Only the first nine rules are fetched, so TotalBlocked sums the hits of those nine
            // at most, not of every blocking rule.
            var policiesStats = GetTopBlockedPolicies(9);
            var policies = new PoliciesOverview
            {
                TotalBlocked = policiesStats.Sum(r => r.Blocks),
                PoliciesStatistics = policiesStats
            };

            return PartialView(policies);
        }

        /// <summary>
        /// Gets the partial view of the License widget.
        /// </summary>
        /// <returns>A view model containing the information of the license used</returns>
        [ViewDashboardAuthorize]
        public PartialViewResult LicenseWidget()
        {
            // AvailableSeats is total minus used licenses as longs. For example, 50 total and 38
            // used gives 12. The result is not clamped, so more used than total gives a negative
            // number.
            var license = LicensingService.GetLicenseInformation();
            // ActiveSeats counts every licensed user returned. The list orders them newest first
            // by timestamp and keeps 12 (value, timestamp) pairs.
            var licensedUsers = new LicenseOverview
            {
                IsEvaluation = license.Status == LicensingStatus.Evaluation,
                ActiveSeats = JustInTimeService.GetLicensedUsers().Count(),
                LicensedUsers = JustInTimeService.GetLicensedUsers()
                        .OrderByDescending(ousr => ousr.TimeStamp)
                        .Select(usr =>
                            Tuple.Create(usr.Value, usr.TimeStamp))
                        .Take(12),
                AvailableSeats = Convert.ToInt64(license.TotalUserLicenses) - Convert.ToInt64(license.UsedUserLicenses),
            };

            return PartialView(licensedUsers);
        }

        [ViewDashboardAuthorize]
        public PartialViewResult BandwidthWidget()
        {
            // Uses the same helper as GetChartData, so the widget and its chart show matching
            // numbers.
            var bandwidth = GetBandwidthOverviewStatsictics();

            return PartialView(bandwidth);
        }

        [ViewDashboardAuthorize]
        public JsonResult GetChartData()
        {
            var bandwidth = GetBandwidthOverviewStatsictics();

            // Because Json is called without JsonRequestBehavior.AllowGet, MVC rejects GET
            // requests here, so callers must POST. The array always holds today's figure first and
            // the average second.
            return Json(new
            {
                bandwidthsData = new[] { bandwidth.TodayBandwidth, bandwidth.AverageBandwidth },
                difference = bandwidth.Difference
            });
        }

        /// <summary>
        /// Gets the partial view of the Web Security Status widget.
        /// </summary>
        /// <returns>A view model containing the malicious and infection attempts detected.</returns>
        [ViewDashboardAuthorize]
        public PartialViewResult WebSecurityStatus()
        {
            var status = JustInTimeService.GetWebSecurityStatus();
            // Threat and phishing attempts are added together as malicious attempts. Infection
            // attempts are reported on their own.
            var securityStatus = new WebSecurityStatus
            {
                TotalMaliciousAttempts = status.TotalThreatAttempts + status.TotalPhishAttempts,
                TotalInfectionAttempts = status.TotalInfectionAttempts
            };
            return PartialView(securityStatus);
        }

        /// <summary>
        /// Gets the partial view of the Top Users by Bandwidth widget
        /// </summary>
        /// <returns>A view model containing the list of top users by bandwidth</returns>
        [ViewDashboardAuthorize]
        public PartialViewResult TopUsers()
        {
            // Each entity's raw value is a byte count, formatted through
            // ConvertTopEntityByBandwidth into a size string.
            var topEntities = JustInTimeService.GetTopEntities(TopCriteria.ByUser, Services.Models.TopMetric.ByBandwidth);
            var topUsers = topEntities
                .Select(user => ConvertTopEntityByBandwidth(user)).ToList();

            return PartialView("TopEntitiesByBandwidth", topUsers);
        }

        [ViewDashboardAuthorize]
        public PartialViewResult TopWebCategories(TopMetric metric)
        {
            // The UI metric is mapped to the service enum for the query. The switch below then
            // uses the original UI value to pick both the formatter and the view name.
            var automapped = Mapper.Map<Services.Models.TopMetric>(metric);
            var topEntities = JustInTimeService.GetTopEntities(TopCriteria.ByWebCategory, automapped);

            switch (metric)
            {
                case TopMetric.ByUsers:
                    var topUsersbyCategory = topEntities
                        .Select(user => ConvertTopEntityByUsers(user)).ToList();

                    return PartialView("TopEntitiesByUsers", topUsersbyCategory);
                case TopMetric.ByBandwidth:
                    var topBandwidthByCategory = topEntities
                        .Select(user => ConvertTopEntityByBandwidth(user)).ToList();

                    return PartialView("TopEntitiesByBandwidth", topBandwidthByCategory);
                default:
                    // The service query has already run by this point. Any metric other than
                    // ByUsers or ByBandwidth still ends in an exception.
                    throw new ArgumentException("Invalid metric for TopWebCategories");
            }
        }

        [ViewDashboardAuthorize]
        public PartialViewResult TopWebApplications(TopMetric metric)
        {
            // Same flow as TopWebCategories, but it queries the web application ranking instead of
            // categories.
            var automapped = Mapper.Map<Services.Models.TopMetric>(metric);
            var topEntities = JustInTimeService.GetTopEntities(TopCriteria.ByWebApplication, automapped);

            switch (metric)
            {
                case TopMetric.ByUsers:
                    var topUsersByApplication = topEntities
                        .Select(user => ConvertTopEntityByUsers(user)).ToList();

                    return PartialView("TopEntitiesByUsers", topUsersByApplication);
                case TopMetric.ByBandwidth:
                    var topBandwidthByApplication = topEntities
                        .Select(user => ConvertTopEntityByBandwidth(user)).ToList();

                    return PartialView("TopEntitiesByBandwidth", topBandwidthByApplication);
                default:
                    throw new ArgumentException("Invalid metric for TopWebApplications");
            }
        }

        [ViewDashboardAuthorize]
        public PartialViewResult ProductStatus()
        {
            // This call sits outside the try, so a failure while reading license information is
            // not caught here.
            var licenseInformation = LicensingService.GetLicenseInformation();
            // The default instance is kept if the service throws, so the widget still renders with
            // whatever a freshly constructed ProductStatus holds.
            var productStatus = new Services.Models.ProductStatus();

            try
            {
                productStatus = ProductStatusService.GetProductStatus();
            }
            catch (Exception exc)
            {
                // A failed version check is logged as a warning with the full exception text and
                // does not fail the request.
                Trace.TraceEvent(System.Diagnostics.TraceEventType.Warning, 0, String.Format("Unable to retrieve new version information: {0}", exc));
            }

            // CurrentBuildVersion takes the form "{ProductVersion} (build: {BuildVersion})", using
            // the license information read above.
            var productStatusModel = new Dashboard.Models.ProductStatus
            {
                NewBuildAvailable = productStatus.NewBuildAvailable,
                NewBuildIsMajor = productStatus.NewBuildIsMajor,
                NewBuildProductVersion = productStatus.NewBuildProductVersion,
                NewBuildUrl = productStatus.NewBuildUrl,
                NewBuildVersion = productStatus.NewBuildVersion,
                CurrentBuildVersion = String.Format(@"{0} (build: {1})", 
                                        licenseInformation.ProductVersion, licenseInformation.BuildVersion )
            };

            return PartialView(productStatusModel);
        }

        [ViewDashboardAuthorize]
        public void SetLicenseOverviewAsDefault(bool state)
        {
            // Stores the flag that OverviewStatus reads on its next render. The action returns no
            // content.
            GeneralSettingsService.SetShowLicenseOverviewStatisticsAsDefault(state);
        }

        #region PRIVATE_METHODS

        private TopEntity ConvertTopEntityByUsers(Services.Models.TopEntity entity)
        {
            // A value of exactly 1 uses the singular resource; every other value, including 0,
            // uses the plural. For example, 5 becomes "5 " followed by the plural word.
            var result = new TopEntity
            {
                Name = entity.Name,
                Value = entity.Value + " " +
                        (entity.Value == 1 ? Resources.Resources.UserLowerCase : Resources.Resources.UsersLowerCase)
            };

            return result;
        }

        private TopEntity ConvertTopEntityByBandwidth(Services.Models.TopEntity entity)
        {
            var result = new TopEntity
            {
                Name = entity.Name,
                Value = ToBandwidthUnitsOfMeasure(entity.Value)
            };

            return result;
        }

        private string ToBandwidthUnitsOfMeasure(long value, bool isThroughput = false)
        {
            // The first factor is cast to long so the four-way product is computed in 64 bits. The
            // other sizes fit in int, since 1024³ is 1,073,741,824.
            var terrabyte = (long)1024 * 1024 * 1024 * 1024;
            var gigabyte = 1024 * 1024 * 1024;
            var megabytes = 1024 * 1024;
            var kilobytes = 1024;

            // This raw form is kept for any value below 1024, including zero and negative values,
            // because none of the branches below match them.
            var convertedValue = value + " " + (isThroughput? Resources.Resources.BytesPerSecond: Resources.Resources.Bytes);

            if (value > terrabyte)
            {
                var tmpvalue = (double)value / terrabyte;
                convertedValue = tmpvalue.ToString("N2") + " " + (isThroughput ? Resources.Resources.TerraBytesPerSecond : Resources.Resources.TerraByte);
            }
            else if (value >= gigabyte)
            {
                var tmpvalue = (double)value / gigabyte;
                convertedValue = tmpvalue.ToString("N2") + " " + (isThroughput ? Resources.Resources.GigaBytesPerSecond : Resources.Resources.GigaByte);
            }
            else if (value >= megabytes)
            {
                var tmpvalue = (double)value / megabytes;
                // For example, 1,572,864 bytes divided by 1,048,576 gives 1.5, shown as "1.50"
                // plus the megabyte or MB/s label. N2 formatting follows the current culture's
                // separators.
                convertedValue = tmpvalue.ToString("N2") + " " + (isThroughput ? Resources.Resources.MegaBytesPerSecond : Resources.Resources.MegaByte);
            }
            else if (value >= kilobytes)
            {
                convertedValue = ((double)value / kilobytes).ToString("N2") + " " + (isThroughput ? Resources.Resources.KiloBytesPerSecond : Resources.Resources.KiloByte);
            }

            return convertedValue;
        }

        private BandwidthOverview GetBandwidthOverviewStatsictics()
        {
            // One filter object is reused and only its Metrics changes between calls, so the
            // average must be read while Metrics is still Bandwidth. ViewDataForUsers limits the
            // data to what the current user may see.
            var filter = new WebInsightsFilter
            {
                TimeScale = TimeScale.ThisPeriod,
                Metrics = Services.Models.Metric.Bandwidth,
                ViewDataForUsers = AuthorizationHelper.CanViewDataFor(HttpContext, AuthorizationService)
            };

            var averageBandwidth = WebInsightsService.GetAverage(filter);

            filter.Metrics = Services.Models.Metric.Download;
            var download = WebInsightsService.GetNuggetValue(filter).Total;

            filter.Metrics = Services.Models.Metric.Upload;
            var upload = WebInsightsService.GetNuggetValue(filter).Total;

            WebInsightsService.GetNuggetValue(filter);

            // Today's total is download plus upload. The difference uses the absolute gap to the
            // average, so it does not show whether today is above or below the average.
            var todayBandwidth = download + upload;
            // Converter.ToSize returns a number and a unit, which are stored as a double and the
            // unit's string form.
            var difference = Converter.ToSize(Math.Abs(todayBandwidth - averageBandwidth));
            var bandwidthStatus = new BandwidthOverview()
            {
                TodayBandwidth = todayBandwidth,
                AverageBandwidth = averageBandwidth,
                Difference = new Tuple<double, string>(difference.Item1, difference.Item2.ToString())
            };

            return bandwidthStatus;
        }

        private IEnumerable<PolicyOverview> GetTopBlockedPolicies(int count)
        {
            // No sorting is done here, so the order of the service's result decides which rules
            // count as the top ones.
            var rules = JustInTimeService.GetTopBlockingRules();

            // The query is lazy. Each consumer, such as the Sum in PoliciesWidget and the view,
            // enumerates it again and reruns the projection.
            return rules.Select(r => new PolicyOverview
            {
                Name = r.Name,
                ActiveSince = r.ActiveSince,
                Blocks = r.Hits,
                IsEnabled = r.IsEnabled
            }).Take(count);
        }

        #endregion
    }
}
