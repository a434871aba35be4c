/*
 * Renders anchor tags that open a Dashboard-area page filtered to a clicked insight.
 * GetDrillDownLink turns a DrillDownData into route values. It always marks the date range as
 * custom and asks the target page to clear earlier filters. GetControllerName then picks the
 * controller from the insight type. The HtmlHelper given at construction does the rendering.
 */
using System;
using System.Web.Mvc;
using System.Web.Mvc.Html;
using System.Web.Routing;
using LANDETRO.WebMonitor.UI.Areas.Insights.Models;
using LANDETRO.WebMonitor.UI.Helpers;
using LANDETRO.WebMonitor.UI.Models;

namespace LANDETRO.WebMonitor.UI.Areas.Insights.Helper
{
    /// <summary>
    /// HTML Helper for generating activity drill down links
    /// </summary>
    public class InsightsDrillDownHelper
    {
        private HtmlHelper helper;

        public InsightsDrillDownHelper(HtmlHelper helper)
        {
            this.helper = helper;
        }

        public MvcHtmlString GetDrillDownLink(string linkText, DrillDownData data)
        {
            var routeValues = new RouteValueDictionary();
            var attributes = new System.Collections.Generic.Dictionary<string, object>();

            routeValues["Area"] = "Dashboard";
            routeValues["StartDate"] = data.StartDate;
            routeValues["EndDate"] = data.EndDate;
            routeValues["DateRangeType"] = DateRangeType.Custom;
            // The insight time scale goes through Converter.ConvertInsightTimeScale before it is
            // placed in the URL.
            routeValues["TimeScale"] = Converter.ConvertInsightTimeScale(data.TimeScale);
            routeValues["GridType"] = data.DashBoardGridType;
            routeValues["ActivityType"] = data.ActivityType;
            routeValues["ClearPreviousFilters"] = true;

            // Zero means no filter, so the key is left out of the query string rather than sent as
            // 0. The secured-activity page reads the category as WebCategoryID, the others as
            // CategoryID.
            if (data.UserID != 0) routeValues["UserID"] = data.UserID;
            if (data.CategoryID != 0) routeValues[data.InsightType == InsightType.Security ? "WebCategoryID" : "CategoryID"] = data.CategoryID;

            attributes.Add("target", "_blank");

            // Route values that are not segments of the matched route are added to the query
            // string. The attributes dictionary adds target="_blank" to the anchor.
            return helper.ActionLink(linkText, "Index", GetControllerName(data.InsightType), routeValues, attributes);
        }

        private string GetControllerName(InsightType type)
        {
            switch (type)
            {
                case InsightType.Security: return "SecuredActivity";
                case InsightType.Productivity: return "Activity";
                case InsightType.Bandwidth: return "Bandwidth";
                // Any other InsightType throws ArgumentException, so building a link for such a
                // type fails.
                default: throw new ArgumentException();
            }
        }
    }
}
