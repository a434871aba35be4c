/*
 * Builds HTML fragments for MVC views through one HtmlHelper held by each instance. Most public
 * methods hand a model to a named partial view. The Custom*ActionLink methods build drill-down
 * links for report rows: each checks whether the row's data already carries the filter for the
 * requested drill-down type, and if so returns encoded text; otherwise a private Build*ActionLink
 * method merges the new filter with the row's existing filters into route values. SettingsPanel
 * reads the current controller from route data and passes the menu selection and two service flags
 * to the PanelBar partial through TempData. BarChartOptions and EncodeSearchText return data
 * rather than markup.
 */
using LANDETRO.WebMonitor.UI.Areas.Dashboard.Models;
using LANDETRO.WebMonitor.UI.Areas.Settings.Models;
using LANDETRO.WebMonitor.UI.Common.Extensions;
using LANDETRO.WebMonitor.UI.Common.Serializer;
using LANDETRO.WebMonitor.UI.Infrastructure;
using LANDETRO.WebMonitor.UI.Models;
using LANDETRO.WebMonitor.UI.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Web.Mvc.Html;
using System.Web.Routing;

namespace LANDETRO.WebMonitor.UI.Helpers
{
    /// <summary>
    /// Instances are tied to one view's HtmlHelper; every method reads the view context, route data
    /// or HTTP context through it, so results reflect the request of the view that created the
    /// instance.
    /// </summary>
    public class General
    {
        #region Init

        /// <summary>
        /// Helper of the calling view; it supplies the partial rendering, ActionLink and
        /// ViewContext that every method uses.
        /// </summary>
        private HtmlHelper helper;

        /// <summary>
        /// The helper is stored without a check; a null helper surfaces only as a
        /// NullReferenceException in the first method called.
        /// </summary>
        public General(HtmlHelper helper)
        {
            this.helper = helper;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Passes the sequence of pairs unchanged as the model of the DropDownList partial.
        /// </summary>
        public MvcHtmlString DropDownList(IEnumerable<KeyValuePair<string, string>> data)
        {
            return helper.Partial("DropDownList", data);
        }

        /// <summary>
        /// The RangePicker model comes from DateTimeHelper.GetJSDateRange, computed from the
        /// current HTTP context, so the range shown depends on that request.
        /// </summary>
        public MvcHtmlString RangePicker()
        {
            return helper.Partial("RangePicker", DateTimeHelper.GetJSDateRange(helper.ViewContext.HttpContext));
        }

        public MvcHtmlString Panel(PanelModel panelModel)
        {
            return helper.Partial("Panel", panelModel);
        }

        /// <summary>
        /// Marks the current settings page in the PanelBar menu. The controller route value selects
        /// two indexes, the menu group and the entry within it; for example, controller "Https"
        /// gives item 4, subitem 1. The indexes and the license and anonymization flags are written
        /// to TempData for the PanelBar partial, and the response is marked no-store.
        /// </summary>
        public MvcHtmlString SettingsPanel()
        {
            // Both indexes start at 0, but every switch case sets them and the default case
            // throws, so these initial values are never the ones written to TempData.
            int selectedItemIndex = 0;
            int selectedSubitemIndex = 0;

            // Both services are created on every call. Their lookups run before the switch, so
            // they still happen when the controller is unknown and the method later throws.
            LicensingService licensingService = new LicensingService();
            GeneralSettingsService generalSettingsService = new GeneralSettingsService();

            // The as-cast yields null when the route has no controller value or the value is not a
            // string; null matches no case and reaches the default branch.
            string controller = helper.ViewContext.RequestContext.RouteData.Values["controller"] as string;
            bool isStandaloneVersion = licensingService.GetLicenseInformation().IsStandaloneVersion;
            bool anonymizationEnabled = generalSettingsService.GetSettingsOptions().AnonymizationEnabled;

            // Indexes count from 0 within each group: group 0 runs from Licensing to Logging,
            // group 1 from SecurityPolicies to TemporaryAllowed, group 2 holds AgentDownloads and
            // RemoteFilteringPolicies, group 3 the three alert pages, and group 4 General, Https
            // and Caching.
            switch (controller)
            {
                case "Licensing": selectedItemIndex = 0; selectedSubitemIndex = 0; break;
                case "AccessControl": selectedItemIndex = 0; selectedSubitemIndex = 1; break;
                case "Options": selectedItemIndex = 0; selectedSubitemIndex = 2; break;
                case "AutoUpdate": selectedItemIndex = 0; selectedSubitemIndex = 3; break;
                case "WebCategorization": selectedItemIndex = 0; selectedSubitemIndex = 4; break;
                case "Database": selectedItemIndex = 0; selectedSubitemIndex = 6; break;
                case "Notifications": selectedItemIndex = 0; selectedSubitemIndex = 7; break;
                case "Logging": selectedItemIndex = 0; selectedSubitemIndex = 8; break;
                case "SecurityPolicies": selectedItemIndex = 1; selectedSubitemIndex = 0; break;
                case "InternetPolicies": selectedItemIndex = 1; selectedSubitemIndex = 1; break;
                case "DownloadPolicies": selectedItemIndex = 1; selectedSubitemIndex = 2; break;
                case "AlwaysBlocked": selectedItemIndex = 1; selectedSubitemIndex = 3; break;
                case "AlwaysAllowed": selectedItemIndex = 1; selectedSubitemIndex = 4; break;
                case "TemporaryAllowed": selectedItemIndex = 1; selectedSubitemIndex = 5; break;
                case "AgentDownloads": selectedItemIndex = 2; selectedSubitemIndex = 0; break;
                case "RemoteFilteringPolicies": selectedItemIndex = 2; selectedSubitemIndex = 1; break;
                case "MonitoringAlerts": selectedItemIndex = 3; selectedSubitemIndex = 0; break;
                case "BandwidthAlerts": selectedItemIndex = 3; selectedSubitemIndex = 1; break;
                case "SecurityAlerts": selectedItemIndex = 3; selectedSubitemIndex = 2; break;
                case "General": selectedItemIndex = 4; selectedSubitemIndex = 0; break;
                case "Https": selectedItemIndex = 4; selectedSubitemIndex = 1; break;
                case "Caching": selectedItemIndex = 4; selectedSubitemIndex = 2; break;
                // Any controller not listed, including null, throws ArgumentOutOfRangeException. A
                // new settings controller therefore needs its own case here before its views can
                // render this panel.
                default: throw new ArgumentOutOfRangeException();
            }

            // no-store tells the browser not to keep a copy of the response, so the page is
            // fetched again rather than shown with an old selection or old flags.
            helper.ViewContext.RequestContext.HttpContext.Response.Cache.SetNoStore();
            // PanelBar is rendered without a model, so these four TempData entries are its only
            // input from this method; their key names must match the ones the partial reads.
            helper.ViewContext.TempData["SelectedItemIndex"] = selectedItemIndex;
            helper.ViewContext.TempData["SelectedSubitemIndex"] = selectedSubitemIndex;
            helper.ViewContext.TempData["IsStandaloneVersion"] = isStandaloneVersion;
            helper.ViewContext.TempData["AnonymizationEnabled"] = anonymizationEnabled;

            return helper.Partial("PanelBar");
        }

        /// <summary>
        /// The image URL and title travel as a Tuple, so the ReportsPageTitle partial sees them as
        /// Item1 and Item2, in that order.
        /// </summary>
        public MvcHtmlString ReportsPageTitle(string imageUrl, string title)
        {
            return helper.Partial("ReportsPageTitle",
                new Tuple<string, string>(imageUrl, title));
        }

        /// <summary>
        /// With no image attributes given, the image is sized 32 by 32 through an anonymous object.
        /// A caller-supplied object replaces these defaults entirely; the two are not merged.
        /// </summary>
        public MvcHtmlString SettingsPageTitle(string imageUrl, string title, object imageHtmlAttributes = null, bool isAlertTitle = false, TooltipViewModel tooltip = null)
        {
            if (imageHtmlAttributes == null)
            {
                imageHtmlAttributes = new { Height = "32", Width = "32" };
            }

            // Both this method and PageTitle render a partial named PageTitle, but with different
            // model types: PageTitleViewModel here and PageTitleModel there. Which view file is
            // found depends on the view search locations of the calling view.
            return helper.Partial("PageTitle",
                new PageTitleViewModel
                {
                    ImageHtmlAttributes = imageHtmlAttributes,
                    ImageUrl = imageUrl,
                    Title = title,
                    IsAlertTitle = isAlertTitle,
                    Tooltip = tooltip
                });
        }

        /// <summary>
        /// By default the range picker is shown and the report export controls are hidden;
        /// exportControls maps to ShowReportExportOption.
        /// </summary>
        public MvcHtmlString PageTitle(string title, bool exportControls = false, bool showRangePicker = true)
        {
            return helper.Partial("PageTitle",
                new PageTitleModel
                {
                    PageTitle = title,
                    ShowReportExportOption = exportControls,
                    ShowRangePicker = showRangePicker
                });
        }

        /// <summary>
        /// The partial view name becomes the model of the Window partial, and the optional model
        /// goes into a fresh ViewDataDictionary under ControlModel. The Window partial gets this
        /// dictionary instead of the calling view's ViewData, so with a null model it receives no
        /// ControlModel entry.
        /// </summary>
        public MvcHtmlString Window(string partialViewName, object model = null)
        {
            ViewDataDictionary viewData = new ViewDataDictionary();
            if (model != null)
            {
                viewData["ControlModel"] = model;
            }

            return helper.Partial("Window", partialViewName, viewData);
        }

        /// <summary>
        /// Wraps the policies and both flags in a PoliciesList model; isResetable becomes the
        /// model's Resetable property.
        /// </summary>
        public MvcHtmlString PoliciesList(IEnumerable<Policy> policies, bool hasDefault = false, bool isResetable = false)
        {
            PoliciesList list = new PoliciesList { Policies = policies, HasDefault = hasDefault, Resetable = isResetable };
            return helper.Partial("PoliciesList", list);
        }

        public MvcHtmlString AlertsList(IEnumerable<Alert> alerts)
        {
            return helper.Partial("AlertsList", alerts);
        }

        /// <summary>
        /// Like AlertsList, this passes the sequence unchanged as the model of the partial of the
        /// same name.
        /// </summary>
        public MvcHtmlString AuthorizationRulesList(IEnumerable<AuthorizationRuleSettings> rules)
        {
            return helper.Partial("AuthorizationRulesList", rules);
        }

        public MvcHtmlString SurfTimeTooltipImage()
        {
            // Calls the Image extension with null, the info icon path, null, and anonymous
            // attributes: class surfTimeInfoImage and a Title taken from the SurfTimeTooltip
            // resource.
            return helper.Image(null, "~/Content/Images/infoIcon.png", null, new { @class = "surfTimeInfoImage", Title = Resources.Resources.SurfTimeTooltip });
        }

        /// <summary>
        /// Returns plain text instead of a link when the row's data already filters on the
        /// requested entity, so no link is offered for a filter that is already set. For example,
        /// with DrillDownType.Category and CategoryID 0, the link sets CategoryID to entityID and
        /// adds any non-zero DomainID, SiteID or UserID. With CategoryID 12, only the encoded text
        /// is returned. Drill-down types other than these four yield null.
        /// </summary>
        public MvcHtmlString CustomBandwidthActionLink(string linkText, string actionName, string controllerName, DrillDownType drillDownType, string entityID, BandwidthData data)
        {
            MvcHtmlString actionState = null;
            switch (drillDownType)
            {
                case DrillDownType.Category:
                    if (data.CategoryID != 0)
                    {
                        // The text is HTML-encoded here because an MvcHtmlString is written into
                        // the view without any further encoding.
                        actionState = new MvcHtmlString(HttpUtility.HtmlEncode(linkText));
                    }
                    else
                    {
                        actionState = this.BuildBandwidthActionLink(linkText, actionName, controllerName, "CategoryID", entityID, data);
                    }
                    break;
                case DrillDownType.Domain:
                    if (data.DomainID != 0)
                    {
                        actionState = new MvcHtmlString(HttpUtility.HtmlEncode(linkText));
                    }
                    else
                    {
                        actionState = this.BuildBandwidthActionLink(linkText, actionName, controllerName, "DomainID", entityID, data);
                    }
                    break;
                case DrillDownType.Site:
                    if (data.SiteID != 0)
                    {
                        actionState = new MvcHtmlString(HttpUtility.HtmlEncode(linkText));
                    }
                    else
                    {
                        actionState = this.BuildBandwidthActionLink(linkText, actionName, controllerName, "SiteID", entityID, data);
                    }
                    break;
                case DrillDownType.User:
                    if (data.UserID != 0)
                    {
                        actionState = new MvcHtmlString(HttpUtility.HtmlEncode(linkText));
                    }
                    else
                    {
                        actionState = this.BuildBandwidthActionLink(linkText, actionName, controllerName, "UserID", entityID, data);
                    }
                    break;
            }

            return actionState;
        }

        /// <summary>
        /// Applies the same rule as CustomBandwidthActionLink across nine drill-down types. A
        /// filter counts as set when its ID is non-zero or, for PolicyAction and PolicyType, when
        /// the nullable has a value. Any other type returns null.
        /// </summary>
        public MvcHtmlString CustomActivityActionLink(string linkText, string actionName, string controllerName, DrillDownType drillDownType, string entityID, ActivityData data)
        {
            MvcHtmlString actionState = null;
            switch (drillDownType)
            {
                case DrillDownType.Policy:
                    if (data.PolicyID != 0)
                    {
                        actionState = new MvcHtmlString(HttpUtility.HtmlEncode(linkText));
                    }
                    else
                    {
                        actionState = this.BuildActivityActionLink(linkText, actionName, controllerName, "PolicyID", entityID, data);
                    }
                    break;
                case DrillDownType.PolicyAction:
                    // A PolicyAction holding the enum's zero value still counts as set, because
                    // only HasValue is tested.
                    if (data.PolicyAction.HasValue)
                    {
                        actionState = new MvcHtmlString(HttpUtility.HtmlEncode(linkText));
                    }
                    else
                    {
                        actionState = this.BuildActivityActionLink(linkText, actionName, controllerName, "PolicyAction", entityID, data);
                    }
                    break;
                case DrillDownType.PolicyType:
                    if (data.PolicyType.HasValue)
                    {
                        actionState = new MvcHtmlString(HttpUtility.HtmlEncode(linkText));
                    }
                    else
                    {
                        actionState = this.BuildActivityActionLink(linkText, actionName, controllerName, "PolicyType", entityID, data);
                    }
                    break;
                case DrillDownType.Category:
                    if (data.CategoryID != 0)
                    {
                        actionState = new MvcHtmlString(HttpUtility.HtmlEncode(linkText));
                    }
                    else
                    {
                        actionState = this.BuildActivityActionLink(linkText, actionName, controllerName, "CategoryID", entityID, data);
                    }
                    break;
                case DrillDownType.Domain:
                    if (data.DomainID != 0)
                    {
                        actionState = new MvcHtmlString(HttpUtility.HtmlEncode(linkText));
                    }
                    else
                    {
                        actionState = this.BuildActivityActionLink(linkText, actionName, controllerName, "DomainID", entityID, data);
                    }
                    break;
                case DrillDownType.Site:
                    if (data.SiteID != 0)
                    {
                        actionState = new MvcHtmlString(HttpUtility.HtmlEncode(linkText));
                    }
                    else
                    {
                        actionState = this.BuildActivityActionLink(linkText, actionName, controllerName, "SiteID", entityID, data);
                    }
                    break;
                case DrillDownType.User:
                    if (data.UserID != 0)
                    {
                        actionState = new MvcHtmlString(HttpUtility.HtmlEncode(linkText));
                    }
                    else
                    {
                        actionState = this.BuildActivityActionLink(linkText, actionName, controllerName, "UserID", entityID, data);
                    }
                    break;
                case DrillDownType.SearchTerm:
                    if (data.SearchTermID != 0)
                    {
                        actionState = new MvcHtmlString(HttpUtility.HtmlEncode(linkText));
                    }
                    else
                    {
                        actionState = this.BuildActivityActionLink(linkText, actionName, controllerName, "SearchTermID", entityID, data);
                    }
                    break;
                case DrillDownType.SearchEngine:
                    if (data.SearchEngineID != 0)
                    {
                        actionState = new MvcHtmlString(HttpUtility.HtmlEncode(linkText));
                    }
                    else
                    {
                        actionState = this.BuildActivityActionLink(linkText, actionName, controllerName, "SearchEngineID", entityID, data);
                    }
                    break;
            }

            return actionState;
        }

        /// <summary>
        /// Real-time rows are filtered by names rather than IDs. A filter counts as set when its
        /// name is neither null nor empty, so the link carries entries such as DomainName set to
        /// entityID. Other drill-down types return null.
        /// </summary>
        public MvcHtmlString CustomRealTimeActionLink(string linkText, string actionName, string controllerName, DrillDownType drillDownType, string entityID, RealTimeTrafficData data)
        {
            MvcHtmlString actionState = null;
            switch (drillDownType)
            {
                case DrillDownType.Category:
                    if (!string.IsNullOrEmpty(data.CategoryName))
                    {
                        actionState = new MvcHtmlString(HttpUtility.HtmlEncode(linkText));
                    }
                    else
                    {
                        actionState = this.BuildRealTimeActionLink(linkText, actionName, controllerName, "CategoryName", entityID, data);
                    }
                    break;
                case DrillDownType.Domain:
                    if (!string.IsNullOrEmpty(data.DomainName))
                    {
                        actionState = new MvcHtmlString(HttpUtility.HtmlEncode(linkText));
                    }
                    else
                    {
                        actionState = actionState = this.BuildRealTimeActionLink(linkText, actionName, controllerName, "DomainName", entityID, data);
                    }
                    break;
                case DrillDownType.Site:
                    if (!string.IsNullOrEmpty(data.SiteName))
                    {
                        actionState = new MvcHtmlString(HttpUtility.HtmlEncode(linkText));
                    }
                    else
                    {
                        actionState = actionState = this.BuildRealTimeActionLink(linkText, actionName, controllerName, "SiteName", entityID, data);
                    }
                    break;
                case DrillDownType.User:
                    if (!string.IsNullOrEmpty(data.UserName))
                    {
                        actionState = new MvcHtmlString(HttpUtility.HtmlEncode(linkText));
                    }
                    else
                    {
                        actionState = actionState = this.BuildRealTimeActionLink(linkText, actionName, controllerName, "UserName", entityID, data);
                    }
                    break;
            }

            return actionState;
        }

        /// <summary>
        /// Handles only PolicyType and User. User is tested against UserName, not UserID, and any
        /// other type returns null.
        /// </summary>
        public MvcHtmlString CustomQuarantineActionLink(string linkText, string actionName, string controllerName, DrillDownType drillDownType, string entityID, QuarantineData data)
        {
            MvcHtmlString actionState = null;
            switch (drillDownType)
            {
                case DrillDownType.PolicyType:
                    if (data.PolicyType.HasValue)
                    {
                        actionState = new MvcHtmlString(HttpUtility.HtmlEncode(linkText));
                    }
                    else
                    {
                        actionState = this.BuildQuarantineActionLink(linkText, actionName, controllerName, "PolicyType", entityID, data);
                    }
                    break;
                case DrillDownType.User:
                    if (!string.IsNullOrEmpty(data.UserName))
                    {
                        actionState = new MvcHtmlString(HttpUtility.HtmlEncode(linkText));
                    }
                    else
                    {
                        actionState = this.BuildQuarantineActionLink(linkText, actionName, controllerName, "UserName", entityID, data);
                    }
                    break;
            }

            return actionState;
        }

        /// <summary>
        /// Handles User, tested against UserName, and ThresholdType, tested with HasValue. Other
        /// types return null.
        /// </summary>
        public MvcHtmlString CustomQuotasActionLink(string linkText, string actionName, string controllerName, DrillDownType drillDownType, string entityID, QuotasData data)
        {
            MvcHtmlString actionState = null;
            switch (drillDownType)
            {
                case DrillDownType.User:
                    if (!string.IsNullOrEmpty(data.UserName))
                    {
                        actionState = new MvcHtmlString(HttpUtility.HtmlEncode(linkText));
                    }
                    else
                    {
                        actionState = this.BuildQuotasActionLink(linkText, actionName, controllerName, "UserName", entityID, data);
                    }
                    break;
                case DrillDownType.ThresholdType:
                    if (data.ThresholdType.HasValue)
                    {
                        actionState = new MvcHtmlString(HttpUtility.HtmlEncode(linkText));
                    }
                    else
                    {
                        actionState = this.BuildQuotasActionLink(linkText, actionName, controllerName, "ThresholdType", entityID, data);
                    }
                    break;
            }

            return actionState;
        }

        /// <summary>
        /// Applies the same ID-based rule across six types, including Virus, which is tested
        /// against VirusID. Other types return null.
        /// </summary>
        public MvcHtmlString CustomSecurityActionLink(string linkText, string actionName, string controllerName, DrillDownType drillDownType, string entityID, SecurityData data)
        {
            MvcHtmlString actionState = null;
            switch (drillDownType)
            {
                case DrillDownType.Virus:
                    if (data.VirusID != 0)
                    {
                        actionState = new MvcHtmlString(HttpUtility.HtmlEncode(linkText));
                    }
                    else
                    {
                        actionState = this.BuildSecurityActionLink(linkText, actionName, controllerName, "VirusID", entityID, data);
                    }
                    break;
                case DrillDownType.Policy:
                    if (data.PolicyID != 0)
                    {
                        actionState = new MvcHtmlString(HttpUtility.HtmlEncode(linkText));
                    }
                    else
                    {
                        actionState = this.BuildSecurityActionLink(linkText, actionName, controllerName, "PolicyID", entityID, data);
                    }
                    break;
                case DrillDownType.Category:
                    if (data.CategoryID != 0)
                    {
                        actionState = new MvcHtmlString(HttpUtility.HtmlEncode(linkText));
                    }
                    else
                    {
                        actionState = this.BuildSecurityActionLink(linkText, actionName, controllerName, "CategoryID", entityID, data);
                    }
                    break;
                case DrillDownType.Domain:
                    if (data.DomainID != 0)
                    {
                        actionState = new MvcHtmlString(HttpUtility.HtmlEncode(linkText));
                    }
                    else
                    {
                        actionState = this.BuildSecurityActionLink(linkText, actionName, controllerName, "DomainID", entityID, data);
                    }
                    break;
                case DrillDownType.Site:
                    if (data.SiteID != 0)
                    {
                        actionState = new MvcHtmlString(HttpUtility.HtmlEncode(linkText));
                    }
                    else
                    {
                        actionState = this.BuildSecurityActionLink(linkText, actionName, controllerName, "SiteID", entityID, data);
                    }
                    break;
                case DrillDownType.User:
                    if (data.UserID != 0)
                    {
                        actionState = new MvcHtmlString(HttpUtility.HtmlEncode(linkText));
                    }
                    else
                    {
                        actionState = this.BuildSecurityActionLink(linkText, actionName, controllerName, "UserID", entityID, data);
                    }
                    break;
            }

            return actionState;
        }

        /// <summary>
        /// Produces a text array of two lists: the enum's names, then each name's text from the
        /// global resource class Resources, in the order Enum.GetNames returns them (by underlying
        /// value). A type that is not an enum, or a name with no resource entry (null, then
        /// ToString), fails inside the try and is rethrown as WebMonitorException.
        /// </summary>
        public string BarChartOptions(Type barChartOptionsType)
        {
            List<KeyValuePair<string, string>> data = new List<KeyValuePair<string, string>>();
            try
            {
                var barChartOptionsValues = Enum.GetNames(barChartOptionsType);
                foreach (var barChartOptionsValue in barChartOptionsValues)
                {
                    data.Add(new KeyValuePair<string, string>(barChartOptionsValue, this.helper.ViewContext.HttpContext.GetGlobalResourceObject("Resources", barChartOptionsValue).ToString()));
                }
            }
            catch (Exception ex)
            {
                throw new WebMonitorException(ex);
            }

            // Keys and values are serialized separately from the same list, so the two lists stay
            // index-aligned: element i of the second is the text for element i of the first.
            // Serialization runs outside the try, so its failures are not wrapped.
            return string.Format("[{0},{1}]",
                        JsonSerializer.SerializeObject(data.Select<KeyValuePair<string, string>, object>(c => c.Key), typeof(IEnumerable<object>)),
                        JsonSerializer.SerializeObject(data.Select<KeyValuePair<string, string>, object>(c => c.Value), typeof(IEnumerable<object>)));
        }

        /// <summary>
        /// When the runtime type has a SearchText property, found by reflection, its value is
        /// URL-encoded on the object returned by the Clone extension, and that object is returned
        /// instead of data. A null SearchText becomes an empty string, and "a b&amp;c" becomes
        /// "a+b%26c". Types without the property get the same instance back, and a null data
        /// argument throws at GetType.
        /// </summary>
        public T EncodeSearchText<T>(T data) where T : class
        {
            Type type = data.GetType();
            if (type.GetProperties().Any(p => p.Name.Equals("SearchText")))
            {
                T clone = data.Clone();
                object searchText = type.GetProperty("SearchText").GetValue(clone, null);
                string encodedSearchText = HttpUtility.UrlEncode(searchText != null ? searchText.ToString() : string.Empty);

                // SetValue assigns a string, so the property must be writable and accept a string,
                // or reflection throws here.
                type.GetProperty("SearchText").SetValue(clone, encodedSearchText, null);

                return clone;
            }

            return data;
        }

        /// <summary>
        /// Starts the route values with the new drill-down filter, then copies every non-zero ID
        /// already on the row so the target page keeps the current narrowing; zero means unset and
        /// is left out. Callers reach this method only when the field named by entityType is zero,
        /// so the copied IDs never overwrite the entityID set first.
        /// </summary>
        private MvcHtmlString BuildBandwidthActionLink(string linkText, string actionName, string controllerName, string entityType, string entityID, BandwidthData data)
        {
            RouteValueDictionary routeValueDictionary = new RouteValueDictionary();
            routeValueDictionary[entityType] = entityID;
            if (data.CategoryID != 0)
                routeValueDictionary["CategoryID"] = data.CategoryID;
            if (data.DomainID != 0)
                routeValueDictionary["DomainID"] = data.DomainID;
            if (data.SiteID != 0)
                routeValueDictionary["SiteID"] = data.SiteID;
            if (data.UserID != 0)
                routeValueDictionary["UserID"] = data.UserID;

            // The null last argument gives the anchor no extra HTML attributes. Route values that
            // the matched route does not use become query string entries.
            return this.helper.ActionLink(linkText, actionName, controllerName, routeValueDictionary, null);
        }

        /// <summary>
        /// Performs the same merge as the bandwidth builder over more filters. PolicyAction and
        /// PolicyType are written with ToString, so the link carries the enum member name, or the
        /// number when the value is not a named member.
        /// </summary>
        private MvcHtmlString BuildActivityActionLink(string linkText, string actionName, string controllerName, string entityType, string entityID, ActivityData data)
        {
            RouteValueDictionary routeValueDictionary = new RouteValueDictionary();

            routeValueDictionary[entityType] = entityID;
            if (data.PolicyID != 0)
                routeValueDictionary["PolicyID"] = data.PolicyID;
            if (data.CategoryID != 0)
                routeValueDictionary["CategoryID"] = data.CategoryID;
            if (data.DomainID != 0)
                routeValueDictionary["DomainID"] = data.DomainID;
            if (data.SiteID != 0)
                routeValueDictionary["SiteID"] = data.SiteID;
            if (data.UserID != 0)
                routeValueDictionary["UserID"] = data.UserID;
            if (data.SearchTermID != 0)
                routeValueDictionary["SearchTermID"] = data.SearchTermID;
            if (data.SearchEngineID != 0)
                routeValueDictionary["SearchEngineID"] = data.SearchEngineID;
            if (data.PolicyAction.HasValue)
                routeValueDictionary["PolicyAction"] = data.PolicyAction.Value.ToString();
            if (data.PolicyType.HasValue)
                routeValueDictionary["PolicyType"] = data.PolicyType.Value.ToString();

            return this.helper.ActionLink(linkText, actionName, controllerName, routeValueDictionary, null);
        }

        /// <summary>
        /// Name-based filters; a name is carried only when it has text, so null and empty names
        /// never appear in the link.
        /// </summary>
        private MvcHtmlString BuildRealTimeActionLink(string linkText, string actionName, string controllerName, string entityType, string entityID, RealTimeTrafficData data)
        {
            RouteValueDictionary routeValueDictionary = new RouteValueDictionary();

            routeValueDictionary[entityType] = entityID;
            if (!string.IsNullOrEmpty(data.CategoryName))
                routeValueDictionary["CategoryName"] = data.CategoryName;
            if (!string.IsNullOrEmpty(data.DomainName))
                routeValueDictionary["DomainName"] = data.DomainName;
            if (!string.IsNullOrEmpty(data.SiteName))
                routeValueDictionary["SiteName"] = data.SiteName;
            if (!string.IsNullOrEmpty(data.UserName))
                routeValueDictionary["UserName"] = data.UserName;

            return this.helper.ActionLink(linkText, actionName, controllerName, routeValueDictionary, null);
        }

        /// <summary>
        /// UserName and the other filters are stored in the route values as they stand.
        /// </summary>
        private MvcHtmlString BuildQuarantineActionLink(string linkText, string actionName, string controllerName, string entityType, string entityID, QuarantineData data)
        {
            RouteValueDictionary routeValueDictionary = new RouteValueDictionary();

            // CustomQuarantineActionLink tests only PolicyType and UserName. The IDs copied below
            // are therefore carried into the link but never cause plain text to be returned
            // instead of one.
            routeValueDictionary[entityType] = entityID;
            if (data.PolicyID != 0)
                routeValueDictionary["PolicyID"] = data.PolicyID;
            if (data.CategoryID != 0)
                routeValueDictionary["CategoryID"] = data.CategoryID;
            if (data.DomainID != 0)
                routeValueDictionary["DomainID"] = data.DomainID;
            if (data.SiteID != 0)
                routeValueDictionary["SiteID"] = data.SiteID;
            if (data.UserID != 0)
                routeValueDictionary["UserID"] = data.UserID;
            if (data.PolicyType.HasValue)
                routeValueDictionary["PolicyType"] = data.PolicyType.Value.ToString();
            if (!string.IsNullOrEmpty(data.UserName))
                routeValueDictionary["UserName"] = data.UserName;

            return this.helper.ActionLink(linkText, actionName, controllerName, routeValueDictionary, null);
        }

        /// <summary>
        /// Mirrors the quarantine builder, with ThresholdType, written as its enum name, in place
        /// of PolicyType. CustomQuotasActionLink passes either UserName or ThresholdType as
        /// entityType.
        /// </summary>
        private MvcHtmlString BuildQuotasActionLink(string linkText, string actionName, string controllerName, string entityType, string entityID, QuotasData data)
        {
            RouteValueDictionary routeValueDictionary = new RouteValueDictionary();

            routeValueDictionary[entityType] = entityID;
            if (data.PolicyID != 0)
                routeValueDictionary["PolicyID"] = data.PolicyID;
            if (data.CategoryID != 0)
                routeValueDictionary["CategoryID"] = data.CategoryID;
            if (data.DomainID != 0)
                routeValueDictionary["DomainID"] = data.DomainID;
            if (data.SiteID != 0)
                routeValueDictionary["SiteID"] = data.SiteID;
            if (data.UserID != 0)
                routeValueDictionary["UserID"] = data.UserID;
            if (data.ThresholdType.HasValue)
                routeValueDictionary["ThresholdType"] = data.ThresholdType.Value.ToString();
            if (!string.IsNullOrEmpty(data.UserName))
                routeValueDictionary["UserName"] = data.UserName;

            return this.helper.ActionLink(linkText, actionName, controllerName, routeValueDictionary, null);
        }

        /// <summary>
        /// Performs the same merge over six IDs, VirusID included; each non-zero ID appears once,
        /// and the caller's entityType entry is never overwritten because that field is zero.
        /// </summary>
        private MvcHtmlString BuildSecurityActionLink(string linkText, string actionName, string controllerName, string entityType, string entityID, SecurityData data)
        {
            RouteValueDictionary routeValueDictionary = new RouteValueDictionary();

            routeValueDictionary[entityType] = entityID;
            if (data.VirusID != 0)
                routeValueDictionary["VirusID"] = data.VirusID;
            if (data.PolicyID != 0)
                routeValueDictionary["PolicyID"] = data.PolicyID;
            if (data.CategoryID != 0)
                routeValueDictionary["CategoryID"] = data.CategoryID;
            if (data.DomainID != 0)
                routeValueDictionary["DomainID"] = data.DomainID;
            if (data.SiteID != 0)
                routeValueDictionary["SiteID"] = data.SiteID;
            if (data.UserID != 0)
                routeValueDictionary["UserID"] = data.UserID;

            return this.helper.ActionLink(linkText, actionName, controllerName, routeValueDictionary, null);
        }
        #endregion
    }
}
