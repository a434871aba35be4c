using System;
using System.Linq;
using Microsoft.Win32;

namespace LANDETRO.WebMonitor.UI.Helpers
{
    public static class NagwareHelper
    {
        /// <summary>
        /// Builds the link to Extend Evaluation / Buy Online using the data from the WM registry keys.
        /// </summary>
        /// <returns></returns>
        public static string GetExtendEvaluationLink()
        {
            var sUrl = GetEcomRedirectorURL();
            var sProduct = "WEBMON";

            // A missing or blank registry value falls back to the built-in redirector address.
            if (String.IsNullOrWhiteSpace(sUrl))
            {
                sUrl = "https://ecom.example/link/entry.aspx";
            }

            // The comparison ignores case, so "NET" and "Net" also select the WEBMONNET product
            // code.
            if (String.Equals(GetWMonVersion(), "net", StringComparison.InvariantCultureIgnoreCase))
            {
                sProduct = "WEBMONNET";
            }

            // The unique ID is inserted unescaped; an empty or missing ID leaves iid empty in the
            // query string.
            String sRedirectLink = String.Format("{0}?page=exteval&iid={1}&pid={2}&lid=en&vid=7&pfb=32&src=1",
                sUrl, GetProductUniqueID(), sProduct);

            return sRedirectLink;
        }

        /// <summary>
        /// Retrieves the Product Unique ID from the WebMon registry key.
        /// </summary>
        /// <returns></returns>
        public static string GetProductUniqueID()
        {
            // Returns null when the key is absent; a missing value also converts to null.
            return RegistryHelper.GetValue("SOFTWARE\\LANDETRO\\WebMonitor", "ID", (value) =>
            {
                return Convert.ToString(value);
            });
        }

        /// <summary>
        /// Retrieves the EcomRedirectorURL from the WebMon registry key.
        /// </summary>
        /// <returns></returns>
        public static string GetEcomRedirectorURL()
        {
            return RegistryHelper.GetValue("SOFTWARE\\LANDETRO\\WebMonitor", "EcomRedirectorURL", (value) =>
            {
                return Convert.ToString(value);
            });
        }

        /// <summary>
        /// Retrieves the WMonVer from WebMonitor registry key.
        /// </summary>
        /// <returns></returns>
        public static string GetWMonVersion()
        {
            return RegistryHelper.GetValue("SOFTWARE\\LANDETRO\\WebMonitor", "WMonVer", (value) =>
            {
                return Convert.ToString(value);
            });
        }
    }
}
