/*
 * Redirects requests from browsers that fail a fixed minimum-version check to the
 * BrowserNotCompatible page.
 */
using System;
using System.Web;

namespace LANDETRO.WebMonitor.UI
{
    public class BrowserTypeDetector
    {

        public static void RedirectOnNotCompatible(HttpContext context)
        {
            // A redirect needs all three conditions: the browser fails the check, the request is
            // not already for the compatibility page (this prevents a redirect loop), and there is
            // no referrer, so navigation from within a page is left alone.
            if(!IsBrowserCompatible(context.Request.Browser) 
                && !context.Request.FilePath.Contains("BrowserNotCompatible") 
                && context.Request.UrlReferrer == null )
            {
                context.Response.RedirectToRoute("Default0", new { controller = "BrowserNotCompatible",  action = "Index" });
            }
        }

        private static bool IsBrowserCompatible(HttpBrowserCapabilities browserCapabilities)
        {
            string browser = browserCapabilities.Browser;
            int versionMajor = browserCapabilities.MajorVersion;

            // Matching is exact and case-sensitive on the name ASP.NET reports; for example the
            // first name with major version 30 is rejected because it needs 31.
            switch (browser)
            {
                case "Firefox":
                    return versionMajor >= 31;
                case "Chrome":
                    return versionMajor >= 36;
                case "InternetExplorer":
                case "IE":
                    return versionMajor >= 10;
                default:
                    // Any name not listed is treated as incompatible.
                    return false;//block if unknown browser
            }
        }
    }
}
