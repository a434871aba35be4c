/*
 * Keeps one PageData object per session, under the key "PageData", holding the dashboard filters
 * and grid choices. GetPageData creates a defaulted entry on first use by calling UpdatePageData
 * with PageType.None, which skips every page rule. UpdatePageData merges incoming page data with
 * the stored copy. With preserve set, the stored filters win. Otherwise, for the ID fields, 0
 * means keep the stored value and -1 means clear it. Each page type then coerces the grid and
 * activity choices to ones that page supports, and the merged object replaces the session entry.
 */
using System.Web;
using LANDETRO.WebMonitor.UI.Models;

namespace LANDETRO.WebMonitor.UI.Helpers
{
    /// <summary>
    /// Page Data Helper
    /// </summary>
    public static class PageDataHelper
    {
        #region Methods / Functions / Routines

        /// <summary>
        /// Get Page Data
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        public static PageData GetPageData(HttpContextBase context)
        {
            // The entry is missing on the first request of a session, or after a call with
            // ClearPreviousFilters. The no-session branch below fills in the defaults, and
            // PageType.None triggers none of the page rules.
            if (context.Session["PageData"] == null)
            {
                UpdatePageData(context, new PageData(), PageType.None);
            }

            // This reads back the object UpdatePageData has just stored; the as cast yields null
            // if something other than PageData sits under the key.
            return context.Session["PageData"] as PageData;
        }

        /// <summary>
        /// Update Page Data
        /// </summary>
        /// <param name="context"></param>
        /// <param name="pageData"></param>
        /// <param name="pageType"></param>
        /// <param name="preserve"></param>
        public static void UpdatePageData(this HttpContextBase context, PageData pageData, PageType pageType, bool preserve = false)
        {
            // Dropping the stored copy first sends the code into the no-session branch, so the
            // request starts from defaults instead of being merged with old filters.
            if (pageData.ClearPreviousFilters)
            {
                context.Session["PageData"] = null;
            }

            if (context.Session["PageData"] != null)
            {
                // In the non-preserve branch this stored copy is only scratch space: its fields
                // are adjusted and then read, and the whole object is replaced when the method
                // ends.
                PageData sessionPageData = context.Session["PageData"] as PageData;

                // With preserve, every field copied here ignores what the caller sent. Only the
                // caller's fields that are not listed survive.
                if (preserve)
                {
                    pageData.ActivityType = sessionPageData.ActivityType;
                    pageData.BandwidthType = sessionPageData.BandwidthType;
                    pageData.SecurityType = sessionPageData.SecurityType;
                    pageData.TrafficType = sessionPageData.TrafficType;
                    pageData.RefreshInterval = sessionPageData.RefreshInterval;
                    pageData.CategoryID = sessionPageData.CategoryID;
                    pageData.DomainID = sessionPageData.DomainID;
                    pageData.SiteID = sessionPageData.SiteID;
                    pageData.UserID = sessionPageData.UserID;
                    pageData.UserName = sessionPageData.UserName;
                    pageData.TimeScale = sessionPageData.TimeScale;
                    pageData.GridType = sessionPageData.GridType;
                    pageData.GridSubIndex = sessionPageData.GridSubIndex;
                    pageData.PolicyID = sessionPageData.PolicyID;
                    pageData.PolicyAction = sessionPageData.PolicyAction;
                    pageData.PolicyType = sessionPageData.PolicyType;
                    pageData.SearchTermID = sessionPageData.SearchTermID;
                    pageData.SearchEngineID = sessionPageData.SearchEngineID;
                    pageData.VirusID = sessionPageData.VirusID;
                    pageData.ThresholdType = sessionPageData.ThresholdType;
                    pageData.WebCategoryID = sessionPageData.WebCategoryID;
                    pageData.AppCategoryID = sessionPageData.AppCategoryID;
                    pageData.ApplicationID = sessionPageData.ApplicationID;
                }
                else
                {
                    sessionPageData.CategoryID = pageData.CategoryID == -1 ? 0 : sessionPageData.CategoryID;
                    sessionPageData.DomainID = pageData.DomainID == -1 ? 0 : sessionPageData.DomainID;
                    sessionPageData.SiteID = pageData.SiteID == -1 ? 0 : sessionPageData.SiteID;
                    sessionPageData.UserID = pageData.UserID == -1 ? 0 : sessionPageData.UserID;
                    // UserName follows the same scheme with the string "-1" as the clear request
                    // and null as the cleared value.
                    sessionPageData.UserName = pageData.UserName == "-1" ? null : sessionPageData.UserName;
                    sessionPageData.PolicyID = pageData.PolicyID == -1 ? 0 : sessionPageData.PolicyID;
                    sessionPageData.SearchTermID = pageData.SearchTermID == -1 ? 0 : sessionPageData.SearchTermID;
                    sessionPageData.SearchEngineID = pageData.SearchEngineID == -1 ? 0 : sessionPageData.SearchEngineID;
                    sessionPageData.VirusID = pageData.VirusID == -1 ? 0 : sessionPageData.VirusID;
                    sessionPageData.WebCategoryID = pageData.WebCategoryID == -1 ? 0 : sessionPageData.WebCategoryID;
                    sessionPageData.AppCategoryID = pageData.AppCategoryID == -1 ? 0 : sessionPageData.AppCategoryID;
                    sessionPageData.ApplicationID = pageData.ApplicationID == -1 ? 0 : sessionPageData.ApplicationID;

                    // Both 0 and -1 take the stored value. After the pass above this gives three
                    // outcomes: with stored 12, sending 0 keeps 12, sending -1 gives 0, and
                    // sending 7 gives 7.
                    pageData.CategoryID = pageData.CategoryID == 0 || pageData.CategoryID == -1 ? sessionPageData.CategoryID : pageData.CategoryID;
                    pageData.DomainID = pageData.DomainID == 0 || pageData.DomainID == -1 ? sessionPageData.DomainID : pageData.DomainID;
                    pageData.SiteID = pageData.SiteID == 0 || pageData.SiteID == -1 ? sessionPageData.SiteID : pageData.SiteID;
                    pageData.UserID = pageData.UserID == 0 || pageData.UserID == -1 ? sessionPageData.UserID : pageData.UserID;
                    // For UserName, null plays the part of 0 and means "not given", so the stored
                    // name is kept.
                    pageData.UserName = pageData.UserName == null || pageData.UserName == "-1" ? sessionPageData.UserName : pageData.UserName;
                    pageData.PolicyID = pageData.PolicyID == 0 || pageData.PolicyID == -1 ? sessionPageData.PolicyID : pageData.PolicyID;
                    pageData.SearchTermID = pageData.SearchTermID == 0 || pageData.SearchTermID == -1 ? sessionPageData.SearchTermID : pageData.SearchTermID;
                    pageData.SearchEngineID = pageData.SearchEngineID == 0 || pageData.SearchEngineID == -1 ? sessionPageData.SearchEngineID : pageData.SearchEngineID;
                    pageData.VirusID = pageData.VirusID == 0 || pageData.VirusID == -1 ? sessionPageData.VirusID : pageData.VirusID;
                    pageData.WebCategoryID = pageData.WebCategoryID == 0 || pageData.WebCategoryID == -1 ? sessionPageData.WebCategoryID : pageData.WebCategoryID;
                    pageData.AppCategoryID = pageData.AppCategoryID == 0 || pageData.AppCategoryID == -1 ? sessionPageData.AppCategoryID : pageData.AppCategoryID;
                    pageData.ApplicationID = pageData.ApplicationID == 0 || pageData.ApplicationID == -1 ? sessionPageData.ApplicationID : pageData.ApplicationID;
                    // The nullable fields read 0 as an explicit clear to null and null as
                    // "inherit". For example, with PolicyAction null and stored value 2 the result
                    // is 2, and with PolicyAction 0 it is null.
                    pageData.PolicyAction = pageData.PolicyAction == 0 ? null : (pageData.PolicyAction ?? sessionPageData.PolicyAction);
                    pageData.PolicyType = pageData.PolicyType == 0 ? null : (pageData.PolicyType ?? sessionPageData.PolicyType);
                    pageData.ThresholdType = pageData.ThresholdType == 0 ? null : (pageData.ThresholdType ?? sessionPageData.ThresholdType);
                    // These type fields have no clear value: 0 always means "not given" and
                    // inherits the stored value, so a 0 sent here never survives the merge.
                    pageData.BandwidthType = pageData.BandwidthType == 0 ? sessionPageData.BandwidthType : pageData.BandwidthType;
                    pageData.ActivityType = pageData.ActivityType == 0 ? sessionPageData.ActivityType : pageData.ActivityType;
                    pageData.SecurityType = pageData.SecurityType == 0 ? sessionPageData.SecurityType : pageData.SecurityType;
                    pageData.TrafficType = pageData.TrafficType == 0 ? sessionPageData.TrafficType : pageData.TrafficType;
                    pageData.GridSubIndex = pageData.GridSubIndex == 0 ? sessionPageData.GridSubIndex : pageData.GridSubIndex;
                    pageData.GridType = pageData.GridType == 0 ? sessionPageData.GridType : pageData.GridType;
                    pageData.TimeScale = pageData.TimeScale == 0 ? sessionPageData.TimeScale : pageData.TimeScale;
                    pageData.RefreshInterval = pageData.RefreshInterval == 0 ? sessionPageData.RefreshInterval : pageData.RefreshInterval;
                }
            }
            else
            {
                // With nothing stored there is nothing to inherit, so a -1 clear request simply
                // becomes 0.
                pageData.CategoryID = pageData.CategoryID == -1 ? 0 : pageData.CategoryID;
                pageData.DomainID = pageData.DomainID == -1 ? 0 : pageData.DomainID;
                pageData.SiteID = pageData.SiteID == -1 ? 0 : pageData.SiteID;
                pageData.UserID = pageData.UserID == -1 ? 0 : pageData.UserID;
                pageData.PolicyID = pageData.PolicyID == -1 ? 0 : pageData.PolicyID;
                pageData.SearchTermID = pageData.SearchTermID == -1 ? 0 : pageData.SearchTermID;
                pageData.SearchEngineID = pageData.SearchEngineID == -1 ? 0 : pageData.SearchEngineID;
                pageData.VirusID = pageData.VirusID == -1 ? 0 : pageData.VirusID;
                pageData.WebCategoryID = pageData.WebCategoryID == -1 ? 0 : pageData.WebCategoryID;
                pageData.AppCategoryID = pageData.AppCategoryID == -1 ? 0 : pageData.AppCategoryID;
                pageData.ApplicationID = pageData.ApplicationID == -1 ? 0 : pageData.ApplicationID;

                // A zero here means the field was never set, so each type field gets its starting
                // default; the refresh interval starts at 3.
                pageData.BandwidthType = pageData.BandwidthType == 0 ? BandwidthType.AllBandwidth : pageData.BandwidthType;
                pageData.ActivityType = pageData.ActivityType == 0 ? ActivityType.AllActivity : pageData.ActivityType;
                pageData.SecurityType = pageData.SecurityType == 0 ? SecurityType.AllSecurity : pageData.SecurityType;
                pageData.TrafficType = pageData.TrafficType == 0 ? TrafficType.ActiveConnections : pageData.TrafficType;
                pageData.GridSubIndex = pageData.GridSubIndex == 0 ? GridSubIndex.First : pageData.GridSubIndex;
                pageData.GridType = pageData.GridType == 0 ? GridType.Categories : pageData.GridType;
                pageData.TimeScale = pageData.TimeScale == 0 ? TimeScale.Day : pageData.TimeScale;
                pageData.RefreshInterval = pageData.RefreshInterval == 0 ? 3 : pageData.RefreshInterval;
            }

            /* Fail Safe Measures */
            if (pageType == PageType.Bandwidth)
            {
                // The Bandwidth page shows only these four grids. Search grids map to their
                // general counterparts: the search event log becomes the event log, search engines
                // become websites, and anything else becomes categories.
                if (pageData.GridType != GridType.Categories && pageData.GridType != GridType.Websites && pageData.GridType != GridType.Users && pageData.GridType != GridType.EventLog)
                {
                    pageData.GridType = pageData.GridType == GridType.SearchEventLog ? GridType.EventLog : (pageData.GridType == GridType.SearchEngines ? GridType.Websites : GridType.Categories);
                }
            }

            // On the Activity page the grid choices depend on the activity type. Any activity type
            // not named in these three blocks leaves the grid unchanged.
            if (pageType == PageType.Activity)
            {
                if (pageData.ActivityType == ActivityType.AllActivity || pageData.ActivityType == ActivityType.AllowedOnly)
                {
                    if (pageData.GridType != GridType.Categories && pageData.GridType != GridType.Websites && pageData.GridType != GridType.Users && pageData.GridType != GridType.EventLog)
                    {
                        pageData.GridType = GridType.Categories;
                    }
                }
            }

            if (pageType == PageType.Activity)
            {
                // Filtered activity allows the Policies grid in addition to the four general
                // grids.
                if (pageData.ActivityType == ActivityType.FilteredOnlyByAction || pageData.ActivityType == ActivityType.FilteredOnlyByPolicy || pageData.ActivityType == ActivityType.FilteredOnlyByType)
                {
                    if (pageData.GridType != GridType.Policies && pageData.GridType != GridType.Categories && pageData.GridType != GridType.Websites && pageData.GridType != GridType.Users && pageData.GridType != GridType.EventLog)
                    {
                        pageData.GridType = GridType.Categories;
                    }
                }
            }

            if (pageType == PageType.Activity)
            {
                // Searches maps general grids to their search counterparts, which is the reverse
                // of the Bandwidth rule: the event log becomes the search event log, websites
                // become search engines, and anything else becomes search terms.
                if (pageData.ActivityType == ActivityType.Searches)
                {
                    if (pageData.GridType != GridType.SearchTerms && pageData.GridType != GridType.SearchEngines && pageData.GridType != GridType.Users && pageData.GridType != GridType.SearchEventLog)
                    {
                        pageData.GridType = pageData.GridType == GridType.EventLog ? GridType.SearchEventLog : (pageData.GridType == GridType.Websites ? GridType.SearchEngines : GridType.SearchTerms);
                    }
                }
            }

            // The secured-activity page knows all activity, websites and applications only, and
            // none of the search, quota or agent grids.
            if (pageType == PageType.SecuredActivity)
            {
                if (pageData.ActivityType != ActivityType.AllActivity && pageData.ActivityType != ActivityType.Websites && pageData.ActivityType != ActivityType.Applications)
                {
                    pageData.ActivityType = ActivityType.AllActivity;
                }
                if (pageData.GridType == GridType.SearchTerms || pageData.GridType == GridType.SearchEngines || pageData.GridType == GridType.SearchEventLog || pageData.GridType == GridType.Threshold || pageData.GridType == GridType.AgentVersion)
                {
                    pageData.GridType = GridType.Categories;
                }
                // The insights' drill-down names the grids by their own names.
                if (pageData.GridType == GridType.AllViruses)
                {
                    pageData.GridType = GridType.Viruses;
                }
                if (pageData.GridType == GridType.WebBrowserActivities || pageData.GridType == GridType.ApplicationActivities)
                {
                    // A drill-down grid sets both fields at once. For example,
                    // WebBrowserActivities gives ActivityType Websites and GridType
                    // WebsitesOrApplications.
                    pageData.ActivityType = pageData.GridType == GridType.WebBrowserActivities ? ActivityType.Websites : ActivityType.Applications;
                    pageData.GridType = GridType.WebsitesOrApplications;
                }
            }

            if (pageType == PageType.Security)
            {
                // The insights' drill-down names the viruses grid by its own name.
                pageData.GridType = pageData.GridType == GridType.AllViruses ? GridType.Viruses : pageData.GridType;
                // The rename above has to come before this allowed-list check; otherwise
                // AllViruses would fall through to Categories.
                if (pageData.GridType != GridType.Viruses && pageData.GridType != GridType.Policies && pageData.GridType != GridType.Categories && pageData.GridType != GridType.Websites && pageData.GridType != GridType.Users && pageData.GridType != GridType.EventLog)
                {
                    pageData.GridType = GridType.Categories;
                }
            }

            if (pageType == PageType.RealTimeTraffic)
            {
                // Real-time traffic has no event-log grids, so only search engines keep a close
                // match (Websites); every other grid falls back to Categories.
                if (pageData.GridType != GridType.Categories && pageData.GridType != GridType.Websites && pageData.GridType != GridType.Users)
                {
                    pageData.GridType = pageData.GridType == GridType.SearchEngines ? GridType.Websites : GridType.Categories;
                }
            }

            // Quarantine, Quotas and Agents each allow one specific grid plus Users, and fall back
            // to Users.
            if (pageType == PageType.Quarantine)
            {
                if (pageData.GridType != GridType.Policies && pageData.GridType != GridType.Users)
                {
                    pageData.GridType = GridType.Users;
                }
            }

            if (pageType == PageType.Quotas)
            {
                if (pageData.GridType != GridType.Threshold && pageData.GridType != GridType.Users)
                {
                    pageData.GridType = GridType.Users;
                }
            }

            if (pageType == PageType.Agents)
            {
                if (pageData.GridType != GridType.AgentVersion && pageData.GridType != GridType.Users)
                {
                    pageData.GridType = GridType.Users;
                }
            }

            // The merged incoming object, not the earlier stored copy, becomes the state that the
            // next call reads.
            context.Session["PageData"] = pageData;
        }

        #endregion
    }
}
