/*
 * Keeps one InsightData per session under the "InsightData" key. GetPageData creates a monthly
 * default on first use. UpdatePageData merges only TimeScale into an object that already exists
 * instead of replacing it, so callers that hold the earlier reference see the change.
 */
using System.Web;
using LANDETRO.WebMonitor.UI.Areas.Insights.Models;
using LANDETRO.WebMonitor.UI.Models;

namespace LANDETRO.WebMonitor.UI.Areas.Insights.Helper
{
    /// <summary>
    /// Static helper class which controls access to InsightData from session
    /// </summary>
    public static class InsightPageDataHelper
    {
        public static InsightData GetPageData(HttpContextBase context)
        {

            if (context.Session["InsightData"] == null)
            {
                UpdatePageData(context, new InsightData() { TimeScale = InsightTimeScale.Monthly });
            }

            return context.Session["InsightData"] as InsightData;
        }

        public static void UpdatePageData(HttpContextBase context, InsightData insightData)
        {

            if (context.Session["InsightData"] != null)
            {
                // The passed object is dropped and the stored instance is written back, which
                // keeps a single shared instance per session.
                var obj = context.Session["InsightData"] as InsightData;                
                obj.TimeScale = insightData.TimeScale;
                insightData = obj;
            }

            context.Session["InsightData"] = insightData;
        }
    }
}
