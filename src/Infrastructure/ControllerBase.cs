/*
 * A base MVC controller that the feature controllers derive from. Ninject fills its public service
 * and data-provider properties by property injection, and every helper below dereferences those
 * properties directly, so they must be set before any action runs. Validation helpers read name
 * lists, user classifications, licence and proxy settings from those services, then add errors to
 * a ModelStateDictionary or remove entries for fields the submitted options leave unused.
 * Unhandled action exceptions are logged and, except for AJAX calls, turned into a
 * WebMonitorException shown in an error view. The remaining helpers map dashboard page types to
 * report IDs, decode HTML-encoded report filters, report engine licence and update state, and
 * render partial views to strings.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using LANDETRO.WebMonitor.UI.Areas.Reports.Models;
using LANDETRO.WebMonitor.UI.Areas.Settings.Models;
using LANDETRO.WebMonitor.UI.Common.Extensions;
using LANDETRO.WebMonitor.UI.Helpers;
using LANDETRO.WebMonitor.UI.Models;
using LANDETRO.WebMonitor.UI.Services;
using LANDETRO.WebMonitor.UI.Services.DataProvider;
using LANDETRO.WebMonitor.UI.Services.Models;
using Ninject;
using CategorySubType = LANDETRO.WebMonitor.UI.Areas.Settings.Models.CategorySubType;
using CategoryType = LANDETRO.WebMonitor.UI.Areas.Settings.Models.CategoryType;
using AlertDetails = LANDETRO.WebMonitor.UI.Areas.Settings.Models.AlertDetails;
using BandwidthType = LANDETRO.WebMonitor.UI.Models.BandwidthType;
using CategoryTypeAction = LANDETRO.WebMonitor.UI.Areas.Settings.Models.CategoryTypeAction;
using NetworkService = LANDETRO.WebMonitor.UI.Services.NetworkService;
using PolicySettingsService = LANDETRO.WebMonitor.UI.Services.PolicySettingsService;
using PolicyUserType = LANDETRO.WebMonitor.UI.Services.Models.PolicyUserType;
using Report = LANDETRO.WebMonitor.UI.Areas.Reports.Models.Report;
using ReportDateRangeType = LANDETRO.WebMonitor.UI.Areas.Reports.Models.ReportDateRangeType;
using ReportPolicyAction = LANDETRO.WebMonitor.UI.Areas.Reports.Models.ReportPolicyAction;
using ReportPolicyType = LANDETRO.WebMonitor.UI.Areas.Reports.Models.ReportPolicyType;
using ReportScheduleType = LANDETRO.WebMonitor.UI.Areas.Reports.Models.ReportScheduleType;
using ReportUserType = LANDETRO.WebMonitor.UI.Services.Models.ReportUserType;

namespace LANDETRO.WebMonitor.UI.Infrastructure
{
    /// <summary>
    /// Base class for all controllers containing commmon code and properties.
    /// </summary>
    public class ControllerBase : Controller
    {
        #region Const Member
        /// <summary>
        /// The character that marks a day as inactive in a policy schedule string.
        /// ValidatePolicySchedule adds an error only when every character equals it, so a string
        /// made only of '0' characters, such as "0000000", is rejected. One other character, as in
        /// "0100000", is enough to pass. A null or blank schedule is not checked at all.
        /// </summary>
        private const char inactiveDay = '0';
        #endregion

        #region Constants
        /// <summary>
        /// Report IDs that GetDashboardBandwidthReportID returns, one for each BandwidthType case
        /// it handles.
        /// </summary>
        private const string AllBandwidthReportID = "DashboardBandwidthAllBandwidth";
        private const string DownloadOnlyReportID = "DashboardBandwidthDownloadOnly";
        private const string UploadOnlyReportID = "DashboardBandwidthUploadOnly";

        /// <summary>
        /// Report IDs that GetDashboardActivityReportID returns, one for each of the six
        /// ActivityType cases it handles.
        /// </summary>
        private const string AllActivityReportID = "DashboardActivityAllActivity";
        private const string AllowedOnlyReportID = "DashboardActivityAllowedOnly";
        private const string SearchesReportID = "DashboardActivitySearches";
        private const string FilteredPolicyReportID = "DashboardActivityFilteredOnlyByPolicy";
        private const string FilteredPolicyActionReportID = "DashboardActivityFilteredOnlyByAction";
        private const string FilteredPolicyTypeReportID = "DashboardActivityFilteredOnlyByType";

        /// <summary>
        /// GetDashboardSecurityReportID handles only SecurityType.AllSecurity, so this is the only
        /// security report ID.
        /// </summary>
        private const string AllSecurityReportID = "DashboardSecurityAllSecurity";
        #endregion

        #region Services
        // service that is injected from the ninject as part of the Injection Pipeline
        [Inject]
        public NetworkService NetworkService { get; set; }

        /// <summary>
        /// Supplies the other policies' names for the duplicate-name check in
        /// ValidateInternetPolicy, and the category tree that GetWebsiteContentCategories maps.
        /// </summary>
        [Inject]
        public PolicySettingsService PolicySettingsService { get; set; }

        /// <summary>
        /// Read by the policy validators for the standalone check, and by IsStandaloneVersion and
        /// IsAutoUpdateEntityLicensed. Each of these calls GetLicenseInformation again instead of
        /// keeping a copy.
        /// </summary>
        [Inject]
        public LicensingService LicensingService { get; set; }

        /// <summary>
        /// ValidateReport reads the anonymization flag from it. That flag decides whether user
        /// filters are classified or copied from the stored report.
        /// </summary>
        [Inject]
        public GeneralSettingsService GeneralSettingsService { get; set; }

        /// <summary>
        /// GetEngineUpdateStatus reads an engine's update settings through it.
        /// </summary>
        [Inject]
        public AutoUpdateSettingsService AutoUpdateSettingsService { get; set; }

        /// <summary>
        /// Queried for each engine's enabled and licensed state by GetEnginesStatus and
        /// IsAutoUpdateEntityLicensed.
        /// </summary>
        [Inject]
        public EngineStatusService EngineStatusService { get; set; }

        /// <summary>
        /// The policy validators read proxy authentication from it. ValidateUnifiedPolicy also
        /// reads the transparent proxy settings.
        /// </summary>
        [Inject]
        public ProxySettingsService ProxySettingsService { get; set; }

        #endregion

        #region DataProviders

        [Inject]
        public DashboardBandwidthPageDataProvider BandwidthDataProvider { get; set; }

        [Inject]
        public DashboardActivityPageDataProvider ActivityDataProvider { get; set; }

        [Inject]
        public DashboardSecurityPageDataProvider SecurityDataProvider { get; set; }

        [Inject]
        public DashboardSearchTermsDataProvider SearchTermsDataProvider { get; set; }

        [Inject]
        public DashboardRealTimeTrafficPageDataProvider RealTimeTrafficDataProvider { get; set; }

        /// <summary>
        /// ValidateReport uses it for the other report names and for the stored report it copies
        /// user filters from. IsValidWebCategory uses it for the category list.
        /// </summary>
        [Inject]
        public ReportSettingsService ReportSettingsService { get; set; }

        [Inject]
        public QuarantineService QuarantineService { get; set; }

        /// <summary>
        /// ValidateAlert gets the names of the other alerts from it for the duplicate check.
        /// </summary>
        [Inject]
        public AlertingSettingsService AlertSettingsService { get; set; }

        [Inject]
        public WebBrowsingService WebBrowsingService { get; set; }

        [Inject]
        public DashboardOverviewPageDataProvider DashboardOverviewPageDataProvider { get; set; }

        [Inject]
        public StartupTasksAlertService StartupTasksAlertService { get; set; }
        
        /// <summary>
        /// Passed to AuthorizationHelper.CanViewDataFor in ValidateReport to decide whether an
        /// enabled schedule may be saved.
        /// </summary>
        [Inject]
        public AuthorizationService AuthorizationService { get; set; }

        [Inject]
        public AuthorizationSettingsService AuthorizationSettingsService { get; set; }

        [Inject]
        public ProductStatusService ProductStatusService { get; set; }

        [Inject]
        public CallHomeService CallHomeService { get; set; }

        [Inject]
        public LoggingSettingsService LoggingSettingsService { get; set; }

        [Inject]
        public AgentsInfoService AgentsInfoService { get; set; }

        [Inject]
        public NotificationCenterService NotificationCenterService { get; set; }

        [Inject]
        public WebInsightsService WebInsightsService { get; set; }

        
        #endregion

        #region Overrides
        
        /// <summary>
        /// Handles user authorization
        /// </summary>
        protected override void OnAuthorization(AuthorizationContext filterContext)
        {
            // Adds no checks of its own, so authorization behaves exactly as the base Controller's
            // does.
            base.OnAuthorization(filterContext);
        }

        /// <summary>
        /// Runs for any exception an action throws. The exception is always logged first. AJAX
        /// requests leave afterwards with ExceptionHandled still false, so MVC's default handling
        /// produces the error response the calling script sees. All other requests get an error
        /// view built from a WebMonitorException.
        /// </summary>
        protected override void OnException(ExceptionContext exceptionContext)
        {
            var e = exceptionContext.Exception;

            Log.Trace.TraceEvent(TraceEventType.Error, 0, "Unhandled exception: {0}", e);

            if (exceptionContext.HttpContext.Request.IsAjaxRequest())
                return;

            // Marked handled before any view is rendered, so MVC does not treat the exception as
            // unhandled after the error page has been written.
            exceptionContext.ExceptionHandled = true;

            // The comparison is on the exact type, so anything other than a WebMonitorException
            // itself, including a derived type, is unwrapped to its innermost cause and wrapped
            // again. For example, an exception wrapping an IOException becomes a
            // WebMonitorException built from that IOException.
            if (e.GetType() != typeof(WebMonitorException))
            {
                while (e.InnerException != null)
                    e = e.InnerException;

                e = new WebMonitorException(e);
            }

            // After the branch above, e always holds a WebMonitorException, so this as-cast yields
            // a non-null view model whose Type picks the handling below.
            var viewModel = (e as WebMonitorException);
            var exceptionType = viewModel.Type;

            // A child action renders inside a parent page, so it gets a partial error view instead
            // of a full page.
            if (exceptionContext.IsChildAction)
            {
                // communication, data or filter exception does not stop syncronization process
                // they are handled by Script, pass these exceptions up to the scrip layer.
                if (exceptionType != WebMonitorExceptionType.Communication &&
                    exceptionType != WebMonitorExceptionType.Data &&
                    exceptionType != WebMonitorExceptionType.Filter
                   )
                {
                    var errorPartialResult = PartialView("ErrorPartial", viewModel);
                    errorPartialResult.ExecuteResult(exceptionContext);
                }
                else
                {
                    // Undoes the earlier ExceptionHandled = true for these three types, so the
                    // exception keeps propagating out of the child action and nothing is rendered
                    // here.
                    exceptionContext.ExceptionHandled = false;
                }
            }
            else
            {
                // Top-level requests replace their output with the full Error view.
                var errorViewResult = View("Error", viewModel);
                errorViewResult.ExecuteResult(exceptionContext);
            }
        }

        /// <summary>
        /// Logs and unwraps the exception the same way OnException does, but renders nothing. The
        /// resulting WebMonitorException is put in ViewBag.SettingsException, so the calling action
        /// can return its normal view with the error shown on it.
        /// </summary>
        protected void HandleSettingsException(Exception exception)
        {
            Log.Trace.TraceEvent(TraceEventType.Error, 0, "Unhandled exception: {0}", exception);

            if (exception.GetType() != typeof(WebMonitorException))
            {
                while (exception.InnerException != null)
                    exception = exception.InnerException;

                exception = new WebMonitorException(exception);
            }
            
            this.ViewBag.SettingsException = exception;
        }

        #endregion

        /// <summary>
        /// Validates the internet policy. Adds relevant entries to the given
        /// ModelState.
        /// </summary>
        /// <param name="internetPolicy">The internet policy.</param>
        /// <param name="modelState">State of the model.</param>
        protected void ValidateInternetPolicy(InternetPolicy internetPolicy, ModelStateDictionary modelState, bool isRemote = false)
        {
            // check for duplicate policy name. Name must be unique
            if (!string.IsNullOrWhiteSpace(internetPolicy.PolicyName))
            {
                // Starts empty, so if the service call throws, the failure is only logged as a
                // warning. The duplicate-name check then finds no match and adds no error.
                var otherPolicies = Enumerable.Empty<string>();
                try
                {
                    // The list is requested with the policy's own Id. Its names are compared to
                    // PolicyName below.
                    otherPolicies = this.PolicySettingsService.GetOtherPolicyNames(internetPolicy.Id);
                }
                catch (Exception ex)
                {
                    Log.Trace.TraceEvent(TraceEventType.Warning, 0,
                        string.Format("Unable to retrieve policies names list: {0}", ex));
                }

                // The comparer ignores case under the invariant culture, so "Sales" and "SALES"
                // count as the same name.
                if (otherPolicies.Contains(internetPolicy.PolicyName, StringComparer.InvariantCultureIgnoreCase))
                {
                    modelState.AddModelError("PolicyName", Resources.Resources.DuplicatePolicyNameWarning);
                }
            }
            

            // validate that all users are valid
            if (!internetPolicy.IsDefault)
            {
                // validate that at least one user or group is added to the policy
                if (internetPolicy.ApplyPolicyTo != null && internetPolicy.ApplyPolicyTo.Any())
                {
                    // Every entry is checked and errors accumulate under "UserToAdd", one or more
                    // per bad entry. Three bad entries therefore show at least three messages.
                    foreach (var userGroup in internetPolicy.ApplyPolicyTo)
                    {
                        // The literal "All Users" is matched ignoring case. It never goes to the
                        // directory lookup, and only a WebBrowsingPolicyViewModel accepts it.
                        if (userGroup.Equals("All Users", StringComparison.InvariantCultureIgnoreCase))
                        {
                            // it is accepted only for web browsing policies
                            if (!(internetPolicy is WebBrowsingPolicyViewModel))
                            {
                                // Remote policies get the group-or-user wording. Local ones get
                                // the message that also mentions IP addresses.
                                if (isRemote)
                                {
                                    modelState.AddModelError("UserToAdd", string.Format(Resources.Resources.ValidationInvalidGroupOrUser, userGroup));
                                }
                                else
                                {
                                    modelState.AddModelError("UserToAdd", string.Format(Resources.Resources.ValidationInvalidGroupUserIP, userGroup));
                                }
                            }
                        }
                        else
                        {
                            // check if user is valid
                            var userType = this.NetworkService.GetPolicyUserType(userGroup, includeUsers: false);
                            // An invalid or duplicate entry gets an error here, but processing of
                            // that entry goes on, so the checks below may add further errors for
                            // it.
                            if (userType == PolicyUserType.InvalidOrDuplicateInput)
                            {
                                if (isRemote)
                                {
                                    modelState.AddModelError("UserToAdd", string.Format(Resources.Resources.ValidationInvalidGroupOrUser, userGroup));
                                }
                                else
                                {
                                    modelState.AddModelError("UserToAdd", string.Format(Resources.Resources.ValidationInvalidGroupUserIP, userGroup));
                                }
                            }

                            // Remote policies also refuse entries that NetworkService classifies
                            // as RemoteGroup or RemoteUser, with the same message as an invalid
                            // entry.
                            if (isRemote)
                            {
                                if (userType == PolicyUserType.RemoteGroup || userType == PolicyUserType.RemoteUser)
                                {
                                    modelState.AddModelError("UserToAdd", string.Format(Resources.Resources.ValidationInvalidGroupOrUser, userGroup));
                                }
                            }

                            // validate that user is able to be added on standalone mode
                            var licenseInfo = this.LicensingService.GetLicenseInformation();
                            // The licence and proxy settings are fetched again for each entry in
                            // the loop, not once per call.
                            var proxySettings = this.ProxySettingsService.GetProxySettings();
                            // A standalone licence without proxy authentication cannot apply known
                            // users or groups. For a local policy, each such entry adds
                            // ValidationEnforceAuthentication. For example, two known users on
                            // such a setup give two copies of that error.
                            if (licenseInfo.IsStandaloneVersion && !proxySettings.ProxyAuthenticationEnabled)
                            {
                                if (userType == PolicyUserType.KnownGroup || userType == PolicyUserType.KnownUser)
                                {
                                    if (!isRemote)
                                    { 
                                    modelState.AddModelError("UserToAdd", Resources.Resources.ValidationEnforceAuthentication);
                                }
                            }
                        }
                    }
                    }
                }
                else
                {
                    // A non-default policy whose ApplyPolicyTo list is null or empty gets the
                    // OneUserNeeded error.
                    modelState.AddModelError("UserToAdd", Resources.Resources.OneUserNeeded);
                }
            }
            else
            {
                // The default policy applies to no chosen users, so any binder or attribute error
                // on ApplyPolicyTo is dropped and cannot block saving it.
                modelState.Remove("ApplyPolicyTo");
            }

            // Validate that a band message exists if 'NotifyBreacher' is set to 'true'
            if (!internetPolicy.NotifyBreacher)
                modelState.Remove("NotifyBreacherMessage");

            // Validate that a list of emails exist if 'NotifyAdministrators' is set to 'true'
            if (internetPolicy.NotifyAdministrators)
            {
                // Notifying administrators needs at least one address. Each address is checked
                // separately, and every invalid one adds its own error under the same key.
                if (internetPolicy.NotifyAdministratorsEmails != null && internetPolicy.NotifyAdministratorsEmails.Any())
                {
                    foreach (var singleEmailAddress in internetPolicy.NotifyAdministratorsEmails)
                    {
                        // validate that email address is valid
                        if (!EmailHelper.ValidateEmail(singleEmailAddress))
                        {
                            modelState.AddModelError("NotifyAdministratorsEmails", string.Format(Resources.Resources.ValidationEmailAddressInvalid, singleEmailAddress));
                        }
                    }
                }
                else
                {
                    // A null or empty address list while NotifyAdministrators is on adds the
                    // required-address error.
                    modelState.AddModelError("NotifyAdministratorsEmails", Resources.Resources.ValidationEmailAddressRequired);
                }
            }
            else
                modelState.Remove("NotifyAdministratorsMessage");
        }

        /// <summary>
        /// Validates the policy schedule. Adds relevant entries to the given
        /// ModelState.
        /// </summary>
        /// <param name="schedule">The schedule.</param>
        /// <param name="modelState">State of the model.</param>
        protected void ValidatePolicySchedule(String schedule, ModelStateDictionary modelState)
        {
            // if schedule is null or empty the schedule is inactive
            if (string.IsNullOrWhiteSpace(schedule) == false)
            {
                // check if all days of the week are inactive
                if (schedule.All(d => d.Equals(inactiveDay)))
                    modelState.AddModelError("Schedule", Resources.Resources.InvalidPolicyScheduleMessage);
            }
        }

        /// <summary>
        /// Validates the alert details. Adds relevant entries to the given
        /// ModelState.
        /// </summary>
        /// <param name="alert">The alert.</param>
        /// <param name="modelState">State of the model.</param>
        protected void ValidateAlert(AlertDetails alert, ModelStateDictionary modelState)
        {
            // check for duplicate alert name. Name must be unique
            if (!string.IsNullOrWhiteSpace(alert.Name))
            {
                // Starts empty, so if fetching the other alert names throws, the failure is logged
                // and no duplicate error is added.
                var otherAlerts = Enumerable.Empty<string>();
                try
                {
                    otherAlerts = this.AlertSettingsService.GetOtherAlertNames(alert.Id);
                }
                catch (Exception ex)
                {
                    Log.Trace.TraceEvent(TraceEventType.Warning, 0,
                        string.Format("Unable to retrieve alerts names list: {0}", ex));
                }

                // The alert name is compared to the other names ignoring case under the invariant
                // culture.
                if (otherAlerts.Contains(alert.Name, StringComparer.InvariantCultureIgnoreCase))
                {
                    modelState.AddModelError("Name", Resources.Resources.DuplicateAlertNameWarning);
                }
            }

            // Check all email addresses are valid
            if (alert.NotifyEntities.IsNullOrEmpty() == false)
            {
                // A null or empty NotifyEntities list adds no error. Unlike policy notification,
                // at least one address is not required here.
                foreach (var singleEmailAddress in alert.NotifyEntities)
                {
                    // validate that email address is valid
                    if (!EmailHelper.ValidateEmail(singleEmailAddress))
                    {
                        modelState.AddModelError("NotifyEntities", string.Format(Resources.Resources.ValidationEmailAddressInvalid, singleEmailAddress));
                    }
                }
            }
        }

        /// <summary>
        /// Validates the report. Adds relevant entries to the given
        /// ModelState.
        /// </summary>
        /// <param name="report">The report.</param>
        /// <param name="modelState">State of the model.</param>
        protected void ValidateReport(Report report, ModelStateDictionary modelState)
        {
            #region check for duplicate report name. Name must be unique
            // A blank name skips the duplicate check. Whether a name is required is left to the
            // model's own validation.
            if (!String.IsNullOrWhiteSpace(report.Name))
            {
                // Starts empty, so if the report name service throws, the failure is logged and
                // the name is treated as unique.
                IEnumerable<string> names = Enumerable.Empty<string>();
                try
                {
                    names = this.ReportSettingsService.GetOtherReportNames(report.ID);
                }
                catch (Exception ex)
                {
                    Log.Trace.TraceEvent(TraceEventType.Warning, 0,
                        string.Format("Unable to retrieve reports names list: {0}", ex));
                }

                if (names.Contains(report.Name, StringComparer.InvariantCultureIgnoreCase))
                {
                    modelState.AddModelError("Name", Resources.Resources.DuplicateReportNameWarning);
                }
            }
            #endregion

            #region validate filter

            // For a preset range, the start and end fields are not used, so their errors are
            // removed. For a custom range, a start later than the end adds an error under
            // Filter.DateRangeType. A start equal to the end passes.
            if (report.Filter.DateRangeType != ReportDateRangeType.Custom)
            {
                modelState.Remove("Filter.DateRangeStart");
                modelState.Remove("Filter.DateRangeEnd");
            }
            else if (report.Filter.DateRangeStart > report.Filter.DateRangeEnd)
            {
                // date start should be before date end
                modelState.AddModelError("Filter.DateRangeType", Resources.Resources.InvalidDateRange);
            }

            // split the filter entries into users and groups
            var includeUserGroups = new List<string>();
            // Filled by the classification loops below. KnownUser and RemoteUser entries both go
            // to the user lists, and KnownGroup entries go to the group lists.
            var includeUsers = new List<string>();
            var excludeUserGroups = new List<string>();
            var excludeUsers = new List<string>();

            // With anonymization on, the posted user filters are not classified at all. They are
            // replaced from the stored report further down.
            bool isAnonymizationEnabled = this.GeneralSettingsService.GetSettingsOptions().AnonymizationEnabled;

            if (report.Filter.IncludeUsers != null && !isAnonymizationEnabled)
            {
                foreach (var userOrGroup in report.Filter.IncludeUsers)
                {
                    // NetworkService classifies each raw entry as a known user, remote user, known
                    // group or invalid input.
                    var reportUserType = this.NetworkService.GetReportUserType(userOrGroup);
                    switch (reportUserType)
                    {
                        case ReportUserType.KnownUser:
                        case ReportUserType.RemoteUser:
                            includeUsers.Add(userOrGroup);
                            break;
                        case ReportUserType.KnownGroup:
                            includeUserGroups.Add(userOrGroup);
                            break;
                        case ReportUserType.InvalidOrDuplicateInput:
                            modelState.AddModelError("Filter.InvalidIncludeUser", string.Format(Resources.Resources.ValidationItemNotUserGroupIp, userOrGroup));
                            break;

                        // Any ReportUserType other than the four handled ones throws and aborts
                        // validation. After the switch, the IsValidField check ends the loop at
                        // the first invalid entry, so at most one include error is reported per
                        // call.
                        default:
                            throw new ArgumentException("Invalid report user type");
                    }

                    // exit the foreach if there are any errors
                    if (!modelState.IsValidField("Filter.InvalidIncludeUser"))
                        break;
                }
            }

            // Same classification as for the included users, with its own error key. An invalid
            // include entry does not stop the exclude entries from being checked.
            if (report.Filter.ExcludeUsers != null && !isAnonymizationEnabled)
            {
                foreach (var userOrGroup in report.Filter.ExcludeUsers)
                {
                    var reportUserType = this.NetworkService.GetReportUserType(userOrGroup);
                    switch (reportUserType)
                    {
                        case ReportUserType.KnownUser:
                        case ReportUserType.RemoteUser:
                            excludeUsers.Add(userOrGroup);
                            break;
                        case ReportUserType.KnownGroup:
                            excludeUserGroups.Add(userOrGroup);
                            break;
                        case ReportUserType.InvalidOrDuplicateInput:
                            modelState.AddModelError("Filter.InvalidExcludeUser", string.Format(Resources.Resources.ValidationItemNotUserGroupIp, userOrGroup));
                            break;

                        default:
                            throw new ArgumentException("Invalid report user type");
                    }

                    // exit the foreach if there are any errors
                    if (!modelState.IsValidField("Filter.InvalidExcludeUser"))
                        break;
                }
            }


            // The split lists replace the raw filter only when both lists are clean, so on an
            // error the form shows the user's input again unchanged.
            if (modelState.IsValidField("Filter.InvalidIncludeUser") && modelState.IsValidField("Filter.InvalidExcludeUser"))
            {
                // After the split, IncludeUsers holds only users and the groups move to
                // IncludeGroups. For example, ["alice", "Sales"] with Sales a known group becomes
                // IncludeUsers ["alice"] and IncludeGroups ["Sales"]. When anonymization is on,
                // both keys stay valid, so all four lists are first set to empty lists here.
                report.Filter.IncludeUsers = includeUsers;
                report.Filter.IncludeGroups = includeUserGroups;
                report.Filter.ExcludeUsers = excludeUsers;
                report.Filter.ExcludeGroups = excludeUserGroups;
            }

            if (isAnonymizationEnabled)
            {
                // The stored report is loaded by report.SourceID, and its four user and group
                // lists overwrite whatever was posted. That overwrite includes the empty lists set
                // just above.
                var ReportData = this.ReportSettingsService.GetReportData(report.SourceID);
                report.Filter.IncludeUsers = ReportData.Filter.IncludeUsers;
                report.Filter.IncludeGroups = ReportData.Filter.IncludeGroups;
                report.Filter.ExcludeUsers = ReportData.Filter.ExcludeUsers;
                report.Filter.ExcludeGroups = ReportData.Filter.ExcludeGroups;
            }

            // With any content-type filter, the limit applies in two cases: a custom range longer
            // than 7 days, or ThisMonth or LastMonth. && binds tighter than ||, so the month
            // ranges are refused whatever ts holds. Custom midnight dates 8 days apart give
            // TotalDays 8 and an error. Dates exactly 7 days apart pass, because the test is
            // strictly greater than 7.
            if ((report.Filter.IncludeContentTypes.IsNullOrEmpty() == false) || (report.Filter.ExcludeContentTypes.IsNullOrEmpty() == false))
            {
                DateTime endDate = report.Filter.DateRangeEnd;
                TimeSpan ts = endDate.Subtract(report.Filter.DateRangeStart);
                if ((ts.TotalDays > 7) && report.Filter.DateRangeType == ReportDateRangeType.Custom || (report.Filter.DateRangeType == ReportDateRangeType.ThisMonth || report.Filter.DateRangeType == ReportDateRangeType.LastMonth))
                {
                 modelState.AddModelError("Filter.DateRangeType", Resources.Resources.ValidationDateRangeLimitedWarning);
                }
            }

            // The SurfTime template limits only custom ranges longer than 7 days. Unlike the
            // content-type rule, ThisMonth and LastMonth are allowed here.
            if (report.TemplateID == "SurfTime")
            {
                DateTime endDate = report.Filter.DateRangeEnd;
                TimeSpan ts = endDate.Subtract(report.Filter.DateRangeStart);
                if ((ts.TotalDays > 7) && (report.Filter.DateRangeType == ReportDateRangeType.Custom))
                {
                    modelState.AddModelError("Filter.DateRangeType", Resources.Resources.ValidationSurfDateRangeLimited);
                }
            }

            // warn user about missing required filters
            if (report.Filter.ExcludePolicyActions.IsNullOrEmpty() == false && report.Filter.ExcludePolicyActions.Count() == 3)
                modelState.AddModelError("Filter.ExcludePolicyActions", Resources.Resources.ExcludingAllPolicyWarning);
            // A count of exactly 3 is what both checks take to mean that every policy action, or
            // every policy type, is excluded. Such a filter gets a warning.
            if (report.Filter.ExcludePolicyTypes.IsNullOrEmpty() == false && report.Filter.ExcludePolicyTypes.Count() == 3)
                modelState.AddModelError("Filter.ExcludePolicyTypes", Resources.Resources.ExcludingAllPolicyTypesWarning);
            #endregion

            #region validate schedule

            // warn user if there are restricted users in the current report's filter
            var viewableUsers = AuthorizationHelper.CanViewDataFor(this.HttpContext, this.AuthorizationService);
            // When CanViewDataFor returns any entries, an enabled schedule is refused. A null or
            // empty result adds no error here.
            if (!viewableUsers.IsNullOrEmpty() && report.Schedule.ScheduleEnabled)
                modelState.AddModelError("Schedule", Resources.Resources.UnauthorizedSaveReportScheduleMessage);

            // validate RunOnceDateTime if necessary
            if (!report.Schedule.ScheduleEnabled || (report.Schedule.ScheduleType != ReportScheduleType.Once))
                modelState.Remove("Schedule.RunOnceDateTime");
            else if (modelState.IsValidField("Schedule.RunOnceDateTime") && // if ModelState is INVALID, this may raise unhandled exceptions
                (report.Schedule.RunOnceDateTime.Date < DateTime.Today || (report.Schedule.RunOnceDateTime.Date == DateTime.Today && report.Schedule.RunOnceDateTime < DateTime.Now)))
                modelState.AddModelError("Schedule.RunOnceDateTime", Resources.Resources.PastDateWarning);

            // validate all daily fields if necessary
            if (!report.Schedule.ScheduleEnabled || report.Schedule.ScheduleType != ReportScheduleType.Daily)
            {
                // Daily fields matter only for an enabled daily schedule, so otherwise all their
                // errors are removed. If the daily schedule has no end, only the end date's error
                // is removed.
                modelState.Remove("Schedule.RunDailyInterval");
                modelState.Remove("Schedule.RunDailyHour");
                modelState.Remove("Schedule.RunDailyEndsDate");
            }
            // else if (not ends) remove date ends
            else if (!report.Schedule.RunDailyEnds)
                modelState.Remove("Schedule.RunDailyEndsDate");

            // validate all weekly fields if necessary
            if (!report.Schedule.ScheduleEnabled || report.Schedule.ScheduleType != ReportScheduleType.Weekly)
            {
                // Weekly fields are kept only for an enabled weekly schedule. Such a schedule then
                // needs at least one weekday, and the error is keyed on the Monday field.
                modelState.Remove("Schedule.RunWeeklyInterval");
                modelState.Remove("Schedule.RunWeeklyRepeatTime");
                modelState.Remove("Schedule.RunWeeklyEndsDate");
            }
            else
            {
                // else if (no day selected) add error message
                if (!report.Schedule.RunWeeklyRepeatMonday && !report.Schedule.RunWeeklyRepeatTuesday && !report.Schedule.RunWeeklyRepeatWednesday &&
                    !report.Schedule.RunWeeklyRepeatThursday && !report.Schedule.RunWeeklyRepeatFriday && !report.Schedule.RunWeeklyRepeatSaturday && !report.Schedule.RunWeeklyRepeatSunday)
                    modelState.AddModelError("Schedule.RunWeeklyRepeatMonday", Resources.Resources.ValidationWeekDayRequired);

                // else if (not ends) remove date ends
                if (!report.Schedule.RunWeeklyRepeatEnds)
                    modelState.Remove("Schedule.RunWeeklyEndsDate");
            }

            // validate all monthly fields if necessary
            if (!report.Schedule.ScheduleEnabled || report.Schedule.ScheduleType != ReportScheduleType.Monthly)
            {
                // Monthly fields are kept only for an enabled monthly schedule. Such a schedule
                // then needs at least one month, and the error is keyed on the January field.
                modelState.Remove("Schedule.RunMonthlyInterval");
                modelState.Remove("Schedule.RunMonthlyRepeatTime");
                modelState.Remove("Schedule.RunMonthlyEndsDate");
            }
            else
            {
                // else if (no month selected) add error message
                if (!report.Schedule.RunMonthlyRepeatJanuary && !report.Schedule.RunMonthlyRepeatFebruary && !report.Schedule.RunMonthlyRepeatMarch &&
                    !report.Schedule.RunMonthlyRepeatApril && !report.Schedule.RunMonthlyRepeatMay && !report.Schedule.RunMonthlyRepeatJune &&
                    !report.Schedule.RunMonthlyRepeatJuly && !report.Schedule.RunMonthlyRepeatAugust && !report.Schedule.RunMonthlyRepeatSeptember &&
                    !report.Schedule.RunMonthlyRepeatOctober && !report.Schedule.RunMonthlyRepeatNovember && !report.Schedule.RunMonthlyRepeatDecember)
                    modelState.AddModelError("Schedule.RunMonthlyRepeatJanuary", Resources.Resources.ValidationMonthSelectedRequired);

                // else if (not ends) remove date ends
                if (!report.Schedule.RunMonthlyRepeatEnds)
                    modelState.Remove("Schedule.RunMonthlyEndsDate");

                // else if (month day range not valid) add error message (ex: Feb, 30)
                if (report.Schedule.RunMonthlyInterval <= 31)
                {
                    // The allowed day comes from the shortest month chosen. Any selection that
                    // includes February caps it at 28. Otherwise April, June, September or
                    // November cap it at 30, and anything else allows 31. For example, day 30 with
                    // February and March selected gives a cap of 28 and an error, while day 31
                    // with only July passes. Values above 31 skip this block entirely.
                    var monthMaxDay = report.Schedule.RunMonthlyRepeatFebruary ? 28 :
                        report.Schedule.RunMonthlyRepeatApril || report.Schedule.RunMonthlyRepeatJune ||
                        report.Schedule.RunMonthlyRepeatSeptember || report.Schedule.RunMonthlyRepeatNovember ? 30 : 31;

                    if (report.Schedule.RunMonthlyInterval > monthMaxDay)
                        modelState.AddModelError("Schedule.RunMonthlyInterval", string.Format(Resources.Resources.DateOfMonthRangeWarning,monthMaxDay));
                }
            }

            // Ensure the target directory exists
            if (!report.Distribution.DistributePDF)
            {
                // With PDF distribution off, the PDF folder's errors are removed, since that field
                // is unused.
                modelState.Remove("Distribution.FolderDestinationPDF");
            }
            else
            {
                // An empty folder passes. A non-empty one must exist according to
                // Directory.Exists, which checks the path as the process running this code sees
                // it.
                if (!String.IsNullOrEmpty(report.Distribution.FolderDestinationPDF) && !Directory.Exists(report.Distribution.FolderDestinationPDF))
                    modelState.AddModelError("Distribution.FolderDestinationPDF", Resources.Resources.FolderNotExistWarning);

                // validate the email addresses if any
                if (!report.Distribution.EmailRecipientsPDF.IsNullOrEmpty())
                {
                    // Each PDF recipient is checked on its own, and every invalid address adds its
                    // own error under the same key.
                    foreach (var email in report.Distribution.EmailRecipientsPDF)
                    {
                        // validate that email address is valid
                        if (!EmailHelper.ValidateEmail(email))
                            modelState.AddModelError("Distribution.EmailRecipientsPDF", string.Format(Resources.Resources.ValidationEmailAddressInvalid, email));
                    }
                }
            }

            // Ensure the target directory exists
            if (!report.Distribution.DistributeXLS)
            {
                // XLS distribution follows the same rules as PDF: with it off, the XLS folder's
                // errors are removed.
                modelState.Remove("Distribution.FolderDestinationXLS");
            }
            else
            {
                // A non-empty XLS folder must exist for the process running this code, and an
                // empty one passes.
                if (!String.IsNullOrEmpty(report.Distribution.FolderDestinationXLS) && !Directory.Exists(report.Distribution.FolderDestinationXLS))
                    modelState.AddModelError("Distribution.FolderDestinationXLS", Resources.Resources.FolderNotExistWarning);

                // validate the email addresses if any
                if (!report.Distribution.EmailRecipientsXLS.IsNullOrEmpty())
                {
                    // Each XLS recipient adds its own error if it is not a valid address.
                    foreach (var email in report.Distribution.EmailRecipientsXLS)
                    {
                        // validate that email address is valid
                        if (!EmailHelper.ValidateEmail(email))
                            modelState.AddModelError("Distribution.EmailRecipientsXLS", string.Format(Resources.Resources.ValidationEmailAddressInvalid, email));
                    }
                }
            }

            // Ensure the target directory exists
            if (!report.Distribution.DistributeDOC)
            {
                // DOC distribution follows the same rules: with it off, the DOC folder's errors
                // are removed.
                modelState.Remove("Distribution.FolderDestinationDOC");
            }
            else
            {
                // A non-empty DOC folder must exist for the process running this code.
                if (!String.IsNullOrEmpty(report.Distribution.FolderDestinationDOC) && !Directory.Exists(report.Distribution.FolderDestinationDOC))
                    modelState.AddModelError("Distribution.FolderDestinationDOC", Resources.Resources.FolderNotExistWarning);

                // validate the email addresses if any
                if (!report.Distribution.EmailRecipientsDOC.IsNullOrEmpty())
                {
                    // Each DOC recipient adds its own error if it is not a valid address.
                    foreach (var email in report.Distribution.EmailRecipientsDOC)
                    {
                        // validate that email address is valid
                        if (!EmailHelper.ValidateEmail(email))
                            modelState.AddModelError("Distribution.EmailRecipientsDOC", string.Format(Resources.Resources.ValidationEmailAddressInvalid, email));
                    }
                }
            }

            // validate if at least one distribution type is selected
            if (report.Schedule.ScheduleEnabled && !report.Distribution.DistributePDF && !report.Distribution.DistributeXLS && !report.Distribution.DistributeDOC)
                modelState.AddModelError("Distribution", Resources.Resources.ValidationDistributionTypeRequired);
            
            #endregion
        }
    
        /// <summary>
        /// Returns all filter X-values back to their original values
        /// </summary>
        /// <param name="report"></param>
        protected void DecodeReportFilter(Report report)
        {
            // For a custom range, the end is moved to the last millisecond of its day. .Date first
            // drops the time, then 24 hours minus 1 ms is added, so midnight and mid-afternoon
            // ends both become 23:59:59.999 of the same day.
            if (report.Filter.DateRangeType == ReportDateRangeType.Custom)
            {
                // make sure the end dates are Set at the end of the day
                report.Filter.DateRangeEnd = report.Filter.DateRangeEnd.Date.AddHours(24).AddMilliseconds(-1);
            }

            // Each null or empty list is left as it is. Select is deferred, so the HtmlDecode runs
            // every time the new sequence is enumerated, for example turning "a&amp;b" into "a&b".
            if (report.Filter.IncludeUsers.IsNullOrEmpty() == false)
                report.Filter.IncludeUsers = report.Filter.IncludeUsers.Select(u => Server.HtmlDecode(u));

            if (report.Filter.ExcludeUsers.IsNullOrEmpty() == false)
                report.Filter.ExcludeUsers = report.Filter.ExcludeUsers.Select(u => Server.HtmlDecode(u));

            if (report.Filter.IncludeGroups.IsNullOrEmpty() == false)
                report.Filter.IncludeGroups = report.Filter.IncludeGroups.Select(u => Server.HtmlDecode(u));

            if (report.Filter.ExcludeGroups.IsNullOrEmpty() == false)
                report.Filter.ExcludeGroups = report.Filter.ExcludeGroups.Select(u => Server.HtmlDecode(u));

            if (report.Filter.IncludeCategories.IsNullOrEmpty() == false)
                report.Filter.IncludeCategories = report.Filter.IncludeCategories.Select(u => Server.HtmlDecode(u));

            if (report.Filter.ExcludeCategories.IsNullOrEmpty() == false)
                report.Filter.ExcludeCategories = report.Filter.ExcludeCategories.Select(u => Server.HtmlDecode(u));

            if (report.Filter.IncludeWebsites.IsNullOrEmpty() == false)
                report.Filter.IncludeWebsites = report.Filter.IncludeWebsites.Select(u => Server.HtmlDecode(u));

            if (report.Filter.ExcludeWebsites.IsNullOrEmpty() == false)
                report.Filter.ExcludeWebsites = report.Filter.ExcludeWebsites.Select(u => Server.HtmlDecode(u));

            if (report.Filter.IncludePolicies.IsNullOrEmpty() == false)
                report.Filter.IncludePolicies = report.Filter.IncludePolicies.Select(u => Server.HtmlDecode(u));

            if (report.Filter.ExcludePolicies.IsNullOrEmpty() == false)
                report.Filter.ExcludePolicies = report.Filter.ExcludePolicies.Select(u => Server.HtmlDecode(u));

            if (report.Filter.IncludeSearchTerms.IsNullOrEmpty() == false)
                report.Filter.IncludeSearchTerms = report.Filter.IncludeSearchTerms.Select(u => Server.HtmlDecode(u));

            if (report.Filter.ExcludeSearchTerms.IsNullOrEmpty() == false)
                report.Filter.ExcludeSearchTerms = report.Filter.ExcludeSearchTerms.Select(u => Server.HtmlDecode(u));

            if (report.Filter.IncludeEngines.IsNullOrEmpty() == false)
                report.Filter.IncludeEngines = report.Filter.IncludeEngines.Select(u => Server.HtmlDecode(u));

            if (report.Filter.ExcludeEngines.IsNullOrEmpty() == false)
                report.Filter.ExcludeEngines = report.Filter.ExcludeEngines.Select(u => Server.HtmlDecode(u));

            if (report.Filter.IncludeContentTypes.IsNullOrEmpty() == false)
                report.Filter.IncludeContentTypes = report.Filter.IncludeContentTypes.Select(u => Server.HtmlDecode(u));

            if (report.Filter.ExcludeContentTypes.IsNullOrEmpty() == false)
                report.Filter.ExcludeContentTypes = report.Filter.ExcludeContentTypes.Select(u => Server.HtmlDecode(u));

        }

        /// <summary>
        /// Gets the report Info from the controller name and pageData
        /// </summary>
        /// <returns></returns>
        protected ReportInfo GetReportInfo(LANDETRO.WebMonitor.UI.Models.PageData pageData)
        {
            // The switch goes by the runtime class name of the derived controller. Only these
            // three names have reports, and any other controller gets ArgumentOutOfRangeException.
            var reportInfo = new ReportInfo();
            switch (this.GetType().Name)
            {
                case "BandwidthController":
                    reportInfo.ReportType = DashboardReportType.Bandwidth;
                    reportInfo.ID = this.GetDashboardBandwidthReportID(pageData);
                    // The second part of the name is the resource string keyed by the enum value's
                    // name. For example, DownloadOnly looks up the "DownloadOnly" resource. A
                    // missing resource gives null, which string.Format prints as empty, as in
                    // "Bandwidth - ".
                    reportInfo.Name = string.Format("{0} - {1}", Resources.Resources.Bandwidth, Resources.Resources.ResourceManager.GetString(pageData.BandwidthType.ToString()));
                    break;
                case "ActivityController":
                    reportInfo.ReportType = DashboardReportType.Activity;
                    reportInfo.ID = this.GetDashboardActivityReportID(pageData);
                    reportInfo.Name = string.Format("{0} - {1}", Resources.Resources.Activity, Resources.Resources.ResourceManager.GetString(pageData.ActivityType.ToString()));
                    break;
                case "SecurityController":
                    reportInfo.ReportType = DashboardReportType.Security;
                    reportInfo.ID = this.GetDashboardSecurityReportID(pageData);
                    reportInfo.Name = string.Format("{0} - {1}", Resources.Resources.Security, Resources.Resources.ResourceManager.GetString(pageData.SecurityType.ToString()));
                    break;
                default:
                    throw new ArgumentOutOfRangeException("Reports not available for this controller type.");
            }

            return reportInfo;
        }

        /// <summary>
        /// Gets the report ID for the corresponding bandwidth page type
        /// </summary>
        private string GetDashboardBandwidthReportID(LANDETRO.WebMonitor.UI.Models.PageData pageData)
        {
            // A BandwidthType value outside the three handled ones throws
            // ArgumentOutOfRangeException to the caller of GetReportInfo.
            switch (pageData.BandwidthType)
            {
                case BandwidthType.AllBandwidth:
                    return AllBandwidthReportID;
                case BandwidthType.DownloadOnly:
                    return DownloadOnlyReportID;
                case BandwidthType.UploadOnly:
                    return UploadOnlyReportID;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Gets the report ID for the corresponding activity page type
        /// </summary>
        private string GetDashboardActivityReportID(LANDETRO.WebMonitor.UI.Models.PageData pageData)
        {
            // Each ActivityType maps to one constant. Any other value throws
            // ArgumentOutOfRangeException.
            switch (pageData.ActivityType)
            {
                case ActivityType.AllActivity:
                    return AllActivityReportID;
                case ActivityType.AllowedOnly:
                    return AllowedOnlyReportID;
                case ActivityType.FilteredOnlyByPolicy:
                    return FilteredPolicyReportID;
                case ActivityType.FilteredOnlyByAction:
                    return FilteredPolicyActionReportID;
                case ActivityType.FilteredOnlyByType:
                    return FilteredPolicyTypeReportID;
                case ActivityType.Searches:
                    return SearchesReportID;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Gets the report ID for the corresponding security page type
        /// </summary>
        private string GetDashboardSecurityReportID(LANDETRO.WebMonitor.UI.Models.PageData pageData)
        {
            // Only AllSecurity has a report ID. Every other SecurityType value throws.
            switch (pageData.SecurityType)
            {
                case SecurityType.AllSecurity:
                    return AllSecurityReportID;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Gets the Website Content Categories from the policy settings service and maps them to the view model
        /// </summary>
        /// <returns>The website content categories data</returns>
        protected IEnumerable<CategoryType> GetWebsiteContentCategories(IEnumerable<CategorySubType> categorySubTypes)
        {
            // Rebuilds the service's category tree as view models. Each subtype takes the
            // CategoryTypeAction of the first entry in categorySubTypes with the same ID. When
            // categorySubTypes is null or holds no such ID, the action is 0. For example, passing
            // only subtype 5 with some action sets that action on subtype 5 and 0 everywhere else.
            // Both levels are materialised with ToList, so the result does not re-query the
            // service.
            return PolicySettingsService.GetWebsiteContentCategories().Select(cg => new CategoryType
                {
                    ID = cg.ID,
                    Name = cg.Name,
                    Subtypes = cg.Subtypes.Select(st => new CategorySubType
                    {
                        ID = st.ID,
                        Name = st.Name,
                        CategoryTypeAction = categorySubTypes != null && categorySubTypes.Any(c => c.ID == st.ID) ? categorySubTypes.First(c => c.ID == st.ID).CategoryTypeAction : 0
                    }).ToList()
                }).ToList();
        }

        #region Unified policies
        [Inject]
        public ShieldControllerService ShieldControllerService { get; set; }

        [Inject]
        public GatewaySettingsService GatewaySettingsService { get; set; }
        [Inject]
        public WebMonServiceControllerService WebMonServiceControllerService { get; set; }

        /// <summary>
        /// One of this and RemoteRulesSettingsService is picked by isRemote in
        /// ValidateUnifiedPolicy, to supply the existing unified policies for the name check.
        /// </summary>
        [Inject]
        public FilterRuleSettingsService FilterRuleSettingsService { get; set; }

        [Inject]
        public RemoteRulesSettingsService RemoteRulesSettingsService { get; set; }

        /// <summary>
        /// GetFileTypes and GetFileTypeCategories read the scanning file categories from it.
        /// </summary>
        [Inject]
        public FileTypeSettingsService FileTypeSettingsService { get; set; }

        /// <summary>
        /// GetApplications and GetApplicationsCategory read the application lists from it.
        /// </summary>
        [Inject]
        public ApplicationsSettingsService ApplicationsSettingsService { get; set; }

        /// <summary>
        /// Validates a unified policy beyond its attributes, as ValidateInternetPolicy does an
        /// internet policy: the name is not another policy's of the same kind, the users and
        /// groups are known ones (remote policies take no remote ones; a standalone gateway
        /// without web or transparent proxy authentication enforces none on a local policy),
        /// the administrators' addresses are e-mail addresses. The errors of the panels the
        /// policy does not use are dropped first: they still post their fields (an unused limit
        /// holds 0, below its least value of 1; an unused expiry has no date).
        /// </summary>
        protected void ValidateUnifiedPolicy(LANDETRO.WebMonitor.UI.Areas.Manage.Models.UnifiedPolicySettingsViewModel policy, ModelStateDictionary modelState, bool isRemote)
        {
            // Uses reflection over the public properties whose type implements IPanel. When a
            // panel is null or reports IsEmpty, every model-state key starting with the property
            // name and a dot is removed. For example, an empty LimitByTimePanel drops all
            // "LimitByTimePanel.*" errors.
            foreach (var property in policy.GetType().GetProperties().Where(p => typeof(LANDETRO.WebMonitor.UI.Areas.Manage.Models.IPanel).IsAssignableFrom(p.PropertyType)))
            {
                var panel = (LANDETRO.WebMonitor.UI.Areas.Manage.Models.IPanel)property.GetValue(policy, null);
                if (panel == null || panel.IsEmpty())
                {
                    // The keys are copied with ToList first, because removing entries while
                    // enumerating modelState.Keys directly would throw.
                    foreach (var key in modelState.Keys.Where(k => k.StartsWith(property.Name + ".")).ToList())
                    {
                        modelState.Remove(key);
                    }
                }
            }

            if (!string.IsNullOrWhiteSpace(policy.PolicyName))
            {
                // Remote and local unified policies are looked up through different services, so a
                // name is only compared with policies of the same kind.
                var service = isRemote ? this.RemoteRulesSettingsService : this.FilterRuleSettingsService;
                // All unified policies are fetched, and the one being edited is left out by ID.
                // The names are then compared ignoring case. There is no try/catch here, so a
                // failing service call propagates to the caller.
                var otherPolicies = service.GetAllUnifiedPolicy().Where(p => p.ID != policy.Id).Select(p => p.Name);
                if (otherPolicies.Contains(policy.PolicyName, StringComparer.InvariantCultureIgnoreCase))
                {
                    modelState.AddModelError("PolicyName", Resources.Resources.DuplicatePolicyNameWarning);
                }
            }

            if (policy.UsersPanel != null)
            {
                var licenseInfo = this.LicensingService.GetLicenseInformation();
                var proxySettings = this.ProxySettingsService.GetProxySettings();
                var transparentProxySettings = this.ProxySettingsService.GetTransparentProxySettings();
                // Authentication counts as enforced if the forward proxy authenticates, or if the
                // transparent proxy is both enabled and authenticating. Either one alone is
                // enough.
                bool isAuthenticating = proxySettings.ProxyAuthenticationEnabled || (transparentProxySettings.Enabled && transparentProxySettings.AuthenticationEnabled);
                // Each name is paired with the model-state key its error belongs under: users
                // first, then groups. A null list counts as empty.
                var entries = (policy.UsersPanel.IncludedADUsers ?? Enumerable.Empty<string>()).Select(u => Tuple.Create("UsersPanel.ADUserToAdd", u))
                    .Concat((policy.UsersPanel.IncludedADGroups ?? Enumerable.Empty<string>()).Select(g => Tuple.Create("UsersPanel.ADGroupToAdd", g)));
                foreach (var entry in entries)
                {
                    // Names arrive HTML-encoded, so they are decoded before the lookup and before
                    // they appear in an error message.
                    var userOrGroup = HttpUtility.HtmlDecode(entry.Item2);
                    var userType = this.NetworkService.GetPolicyUserType(userOrGroup, includeUsers: false);
                    // Unlike ValidateInternetPolicy, each entry gets at most one error. An invalid
                    // entry, or a remote one on a remote policy, gets the invalid message, and the
                    // authentication rule is then not checked for it.
                    if (userType == PolicyUserType.InvalidOrDuplicateInput ||
                        (isRemote && (userType == PolicyUserType.RemoteUser || userType == PolicyUserType.RemoteGroup)))
                    {
                        modelState.AddModelError(entry.Item1, string.Format(isRemote ? Resources.Resources.ValidationInvalidGroupOrUser : Resources.Resources.ValidationInvalidGroupUserIP, userOrGroup));
                    }
                    else if (!isRemote && licenseInfo.IsStandaloneVersion && !isAuthenticating &&
                        (userType == PolicyUserType.KnownUser || userType == PolicyUserType.KnownGroup))
                    {
                        // Only local policies on a standalone licence without any proxy
                        // authentication reach this. Known users and groups then each add this
                        // error.
                        modelState.AddModelError(entry.Item1, Resources.Resources.ValidationEnforceAuthentication);
                    }
                }
            }

            // Addresses are checked only when the panel is configured. Each address is
            // HTML-decoded and checked, and every invalid one adds an error. A null list adds
            // nothing.
            if (policy.NotifyAdministratorsPanel != null && policy.NotifyAdministratorsPanel.IsConfigured && policy.NotifyAdministratorsPanel.IncludedEmails != null)
            {
                foreach (var email in policy.NotifyAdministratorsPanel.IncludedEmails.Select(e => HttpUtility.HtmlDecode(e)))
                {
                    if (!EmailHelper.ValidateEmail(email))
                    {
                        modelState.AddModelError("NotifyAdministratorsPanel.IncludedEmails", string.Format(Resources.Resources.ValidationEmailAddressInvalid, email));
                    }
                }
            }
        }

        /// <summary>
        /// Turns off the web-browsing limits (bandwidth, surf time) that a policy does not set:
        /// a limit panel holding no value is dropped, so the policy is saved without that limit.
        /// </summary>
        protected void DisableNotConfiguredWBRule(LANDETRO.WebMonitor.UI.Areas.Manage.Models.UnifiedPolicySettingsViewModel policy)
        {
            // Only the bandwidth and time limit panels are dropped here. ValidateUnifiedPolicy
            // removes errors for null and empty panels alike, so calling this before or after
            // validation gives the same model-state result.
            if (policy.LimitByBandWidthPanel != null && policy.LimitByBandWidthPanel.IsEmpty())
            {
                policy.LimitByBandWidthPanel = null;
            }
            if (policy.LimitByTimePanel != null && policy.LimitByTimePanel.IsEmpty())
            {
                policy.LimitByTimePanel = null;
            }
        }

        protected bool IsStandaloneVersion()
        {
            // Fetches the licence information again on each call.
            return this.LicensingService.GetLicenseInformation().IsStandaloneVersion;
        }

        /// <summary>
        /// Whether each antivirus engine a policy can scan with is turned on and licensed.
        /// </summary>
        protected Dictionary<AutoUpdateEntity, LANDETRO.WebMonitor.UI.Areas.Manage.Models.AvStatus> GetEnginesStatus()
        {
            // Only BitDefender and Kaspersky are listed. IsLicensed is the negation of
            // GetIsEngineNotLicensed, and both flags are fetched fresh from the service on every
            // call.
            return new Dictionary<AutoUpdateEntity, LANDETRO.WebMonitor.UI.Areas.Manage.Models.AvStatus>
            {
                { AutoUpdateEntity.BitDefender, new LANDETRO.WebMonitor.UI.Areas.Manage.Models.AvStatus { IsEnabled = this.EngineStatusService.GetIsEngineEnabled(EngineStatusType.BitDefender), IsLicensed = !this.EngineStatusService.GetIsEngineNotLicensed(EngineStatusType.BitDefender) } },
                { AutoUpdateEntity.Kaspersky, new LANDETRO.WebMonitor.UI.Areas.Manage.Models.AvStatus { IsEnabled = this.EngineStatusService.GetIsEngineEnabled(EngineStatusType.Kaspersky), IsLicensed = !this.EngineStatusService.GetIsEngineNotLicensed(EngineStatusType.Kaspersky) } }
            };
        }

        /// <summary>
        /// Names of the applications the gateway recognizes.
        /// </summary>
        protected IEnumerable<string> GetApplications()
        {
            // Only the application names are kept from the service's result.
            return this.ApplicationsSettingsService.GetAllApplications(0, int.MaxValue).Select(a => a.Name);
        }

        protected IEnumerable<string> GetApplicationsCategory()
        {
            return this.ApplicationsSettingsService.GetApplicationsCategory();
        }

        /// <summary>
        /// Names of the file types the scanning engine recognizes.
        /// </summary>
        protected IEnumerable<string> GetFileTypes()
        {
            // SelectMany flattens the file types of all categories into one sequence of names.
            return this.FileTypeSettingsService.GetScanningFileCategories().CategoriesList.SelectMany(c => c.FileTypes).Select(t => t.Name);
        }

        protected IEnumerable<string> GetFileTypeCategories()
        {
            return this.FileTypeSettingsService.GetScanningFileCategories().CategoriesList.Select(c => c.Name);
        }

        /// <summary>
        /// True when the name is one of the website categories a policy can take (those the
        /// category lookup offers, "WebMonitor Updates" among them).
        /// </summary>
        protected bool IsValidWebCategory(string category)
        {
            // The category list from the report settings service is extended with "WebMonitor
            // Updates" before the test. Contains is called without a comparer, unlike the
            // ignore-case name checks above.
            return this.ReportSettingsService.GetWebsiteCategories().AddOne("WebMonitor Updates").Contains(category);
        }

        #endregion
        [Inject]
        public AutoUpdateService AutoUpdateService { get; set; }

        [Inject]
        public SecurityEnginesSettingsService SecurityEnginesSettingsService { get; set; }

        /// <summary>
        /// The update settings and the last update request of an engine, or of the product updates.
        /// </summary>
        protected EngineDetails GetEngineUpdateStatus(AutoUpdateEntity entity)
        {
            // The entity is converted with ToEngineType, and the settings for that engine type are
            // wrapped by EngineDetails.FromEngineData.
            return EngineDetails.FromEngineData(AutoUpdateSettingsService.GetAutoUpdateSettings(entity.ToEngineType()));
        }

        /// <summary>
        /// Whether the licence covers the engine, as RestrictedAttribute decides it: each anti-virus
        /// engine by its own licence, the web-filtering engines by web filtering, the other security
        /// engines by web security; product updates always.
        /// </summary>
        protected bool IsAutoUpdateEntityLicensed(AutoUpdateEntity entity)
        {
            // The licence is read once and the switch below decides by entity. Any entity not
            // named in a case falls to the default branch and needs web security.
            var license = LicensingService.GetLicenseInformation();
            switch (entity)
            {
                case AutoUpdateEntity.BitDefender:
                    // Each anti-virus engine needs web security to be active and must not be
                    // reported as unlicensed by the engine status service.
                    return license.IsWebSecurityActive && !EngineStatusService.GetIsEngineNotLicensed(EngineStatusType.BitDefender);
                case AutoUpdateEntity.Vipre:
                    return license.IsWebSecurityActive && !EngineStatusService.GetIsEngineNotLicensed(EngineStatusType.Vipre);
                case AutoUpdateEntity.Kaspersky:
                    return license.IsWebSecurityActive && !EngineStatusService.GetIsEngineNotLicensed(EngineStatusType.Kaspersky);
                case AutoUpdateEntity.WebGrade:
                case AutoUpdateEntity.IMBlocking:
                case AutoUpdateEntity.StreamingBlocking:
                    // These three engines depend only on web filtering being active.
                    return license.IsWebFilteringActive;
                case AutoUpdateEntity.ProductUpdates:
                    // Product updates never depend on the licence.
                    return true;
                default:
                    return license.IsWebSecurityActive;
            }
        }

        /// <summary>
        /// Renders the (partial) view with the model and the current view data and model state,
        /// for a JSON answer; ViewBag.IsForPostInstall tells the view whether it is a step of the
        /// post-install wizard.
        /// </summary>
        protected string RenderRazorViewToString(string viewName, object model, bool isForPostInstall = false)
        {
            // Sets the model and flag on this controller's own ViewData, so both stay set for the
            // rest of the request. ViewBag writes into the same ViewData, so the view sees
            // IsForPostInstall.
            ViewData.Model = model;
            ViewBag.IsForPostInstall = isForPostInstall;
            using (var writer = new StringWriter())
            {
                // Searched as a partial view, so no layout is applied. If no engine finds the
                // name, viewResult.View is null and the Render call below throws.
                var viewResult = ViewEngines.Engines.FindPartialView(ControllerContext, viewName);
                // The view context uses the controller's current ViewData and TempData. The
                // rendered text therefore also shows any model-state errors added before this
                // call.
                var viewContext = new ViewContext(ControllerContext, viewResult.View, ViewData, TempData, writer);
                viewResult.View.Render(viewContext, writer);
                // The view is handed back to the engine that found it once rendering is done,
                // before the captured text is returned.
                viewResult.ViewEngine.ReleaseView(ControllerContext, viewResult.View);
                return writer.ToString();
            }
        }

        /// <summary>
        /// Adds an error under the key for each name that is not a user the directory knows.
        /// </summary>
        protected void ValidateUsers(IEnumerable<string> userNames, ModelStateDictionary modelState, string errorKey)
        {
            // Each name is checked against the directory on its own. Every unknown one adds a
            // separate error under errorKey, with the name in the message.
            foreach (var userName in userNames)
            {
                if (!NetworkService.ValidateUser(userName))
                {
                    modelState.AddModelError(errorKey, string.Format(Resources.Resources.ValidationNOTValidUser, userName));
                }
            }
        }

        [Inject]
        public JustInTimeService JustInTimeService { get; set; }
    }
}
