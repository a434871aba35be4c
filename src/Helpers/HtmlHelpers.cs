extern alias webpages;
using System;
using System.Web.Mvc;
using webpages::System.Web.Mvc;
using System.Web.Routing;

namespace LANDETRO.WebMonitor.UI.Helpers
{
    /// <summary>
    /// Custom HTML Helpers
    /// </summary>
    public static class HtmlHelpers
    {
        #region Methods / Functions / Routines

        /// <summary>
        /// General HTML Helpers
        /// </summary>
        /// <param name="htmlHelper"></param>
        /// <returns></returns>
        public static General General(this HtmlHelper htmlHelper)
        {
            return new General(htmlHelper);
        }

        /// <summary>
        /// Charting HTML Helpers
        /// </summary>
        /// <param name="htmlHelper"></param>
        /// <returns></returns>
        public static Charting Charting(this HtmlHelper htmlHelper)
        {
            return new Charting(htmlHelper);
        }

        /// <summary>
        /// Charting HTML Helpers of the insights pages
        /// </summary>
        /// <param name="htmlHelper"></param>
        /// <returns></returns>
        public static ChartingV4 ChartingV4(this HtmlHelper htmlHelper)
        {
            return new ChartingV4(htmlHelper);
        }

        /// <summary>
        /// Drill-down links from the insights charts to the dashboard pages
        /// </summary>
        /// <param name="htmlHelper"></param>
        /// <returns></returns>
        public static Areas.Insights.Helper.InsightsDrillDownHelper InsightsDrillDownHelper(this HtmlHelper htmlHelper)
        {
            return new Areas.Insights.Helper.InsightsDrillDownHelper(htmlHelper);
        }

        /// <summary>
        /// Generates an HTML image element using the specified URL, ID, and alternative text.
        /// </summary>
        /// <param name="helper"></param>
        /// <param name="id"></param>
        /// <param name="url"></param>
        /// <param name="alternateText"></param>
        /// <returns></returns>
        public static MvcHtmlString Image(this HtmlHelper helper, string id, string url, string alternateText)
        {
            return Image(helper, id, url, alternateText, null);
        }

        /// <summary>
        /// Generates an HTML image element using the specified URL, ID, alternative text, and HTML attributes.
        /// </summary>
        /// <param name="helper"></param>
        /// <param name="id"></param>
        /// <param name="url"></param>
        /// <param name="alternateText"></param>
        /// <param name="htmlAttributes"></param>
        /// <returns></returns>
        public static MvcHtmlString Image(this HtmlHelper helper, string id, string url, string alternateText, object htmlAttributes)
        {
            // The URL helper resolves app-relative paths such as "~/Content/x.png" against the
            // application root before they become the src attribute.
            var urlHelper = new UrlHelper(helper.ViewContext.RequestContext);

            var builder = new TagBuilder("img");

            if (!String.IsNullOrEmpty(id))
            {
                // GenerateId runs the id through the configured replacement for invalid
                // characters, so the rendered id may differ from the value passed in.
                builder.GenerateId(id);
            }

            if (!String.IsNullOrEmpty(url))
            {
                builder.MergeAttribute("src", urlHelper.Content(url));
            }

            if (!String.IsNullOrEmpty(alternateText))
            {
                builder.MergeAttribute("alt", alternateText);
            }

            if (htmlAttributes != null)
            {
                // Anonymous object members cannot contain hyphens, so callers write data_foo and
                // this loop turns it back into data-foo.
                var tempAttribs = new RouteValueDictionary(htmlAttributes);
                var routeValueDictionary = new RouteValueDictionary();

                foreach (var key in tempAttribs.Keys)
                {
                    // Only keys starting with data_ are rewritten; every underscore in such a key
                    // becomes a hyphen, e.g. data_row_id becomes data-row-id.
                    if(key.StartsWith("data_"))
                    {
                        routeValueDictionary[key.Replace("_", "-")] = tempAttribs[key];
                    }
                    else
                    {
                        // Keys other than data_ ones keep their underscores unchanged.
                        routeValueDictionary[key] = tempAttribs[key];
                    }
                    
                }

                // MergeAttributes does not replace attributes already set, so src and alt from the
                // explicit arguments take precedence over matching keys in htmlAttributes.
                builder.MergeAttributes(routeValueDictionary); //Default Tagbuilder MergeAttributes create a directory key with _ changing it to -
            }
            
            // An img element has no content, so it is rendered self-closing.
            return MvcHtmlString.Create(builder.ToString(TagRenderMode.SelfClosing));
        }

        /// <summary>
        /// Overrides HTML Helper Script and allows us to render the script using content path
        /// </summary>
        /// <param name="helper"></param>
        /// <param name="url"></param>
        /// <returns></returns>
        public static MvcHtmlString Script(this HtmlHelper helper, string url, bool isAbsolutePath = false)
        {
            var urlHelper = new UrlHelper(helper.ViewContext.RequestContext);

            var builder = new TagBuilder("script");

            if (!String.IsNullOrEmpty(url))
            {
                // Absolute paths such as CDN URLs are written as given, since Content would leave
                // them unchanged or misread them.
                if (isAbsolutePath)
                {
                    builder.MergeAttribute("src", url);
                }
                else
                {
                    builder.MergeAttribute("src", urlHelper.Content(url));
                }
            }

            builder.MergeAttribute("type", "text/javascript");

            // Script tags must be rendered with an explicit closing tag; a self-closing script tag
            // is not honoured by browsers.
            return MvcHtmlString.Create(builder.ToString(TagRenderMode.Normal));
        }

        /// <summary>
        /// Overrides HTML Helper CSS and allows us to render the stylesheet using content path
        /// </summary>
        /// <param name="helper"></param>
        /// <param name="url"></param>
        /// <returns></returns>
        public static MvcHtmlString Css(this HtmlHelper helper, string url, bool isAbsolutePath = false)
        {
            var urlHelper = new UrlHelper(helper.ViewContext.RequestContext);

            var builder = new TagBuilder("link");

            if (!String.IsNullOrEmpty(url))
            {
                if (isAbsolutePath)
                {
                    builder.MergeAttribute("href", url);
                }
                else
                {
                    builder.MergeAttribute("href", urlHelper.Content(url));
                }
            }

            builder.MergeAttribute("rel", "stylesheet");
            builder.MergeAttribute("type", "text/css");

            // A link element has no content, so self-closing rendering is valid here.
            return MvcHtmlString.Create(builder.ToString(TagRenderMode.SelfClosing));
        }

        #endregion
    } 
}
