/* 
 * This class is a custom single http request handler that answers to HTTP POST 
 * https://<webmonitorhost>/23796cc6-c331-401d-8a27-146dad5d194f/guid.
 * 
 * This handler handles requests coming from an AuthorizationLogAutoComplete widget. Requests are not go through the MVC request handler pipeline.
 * 
 * POST method element name = 'BreachedUser', Content-Type ='json'
 * Request will not pass requests with name='BreachedUser' and the value is an IP.
 */

using LANDETRO.WebMonitor.UI.Services;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;
using System.Web;
using System.Web.Script.Serialization;

namespace LANDETRO.WebMonitor.UI
{
    /// <summary>
    /// Serves the email autocomplete outside the MVC pipeline. Anything other than a POST to a path
    /// containing the unique ID is left untouched.
    /// </summary>
    public class UserEmailAddressRequestHandler
    {

        private const string UserEmailAddressAutoCompleteUniqueID = "23796cc6-c331-401d-8a27-146dad5d194f";

        /// <summary>
        /// This method will check if the incoming request is a HTTP POST request with key "BreachedUser"
        /// </summary>
        public static void IfRequestSendOK(HttpContext context)
        {
            if (context.Request.HttpMethod.Equals("POST", StringComparison.InvariantCultureIgnoreCase))
            {
                if (IsEmailAutocompleteRequest(context))
                {
                    HandleAutocompleteRequest(context);
                }
            }
        }

        /// <summary>
        /// This method will check if the incoming request is specifically for LANDETRO Web Monitor email autocomplete request
        /// </summary>
        private static bool IsEmailAutocompleteRequest(HttpContext context)
        {
            // Matches the ID anywhere in the path, ignoring case.
            return context.Request.Url.AbsolutePath.IndexOf(UserEmailAddressAutoCompleteUniqueID,
                                                            StringComparison.OrdinalIgnoreCase) >= 0;
        }

        /// <summary>
        /// This method will handle the response for the "BreachedUser" authorization log auto complete widget
        /// </summary>
        private static void HandleAutocompleteRequest(HttpContext context)
        {
            HttpRequest request = context.Request;

            // Headers are cleared before the body is written, and Expires is set to 0 so the
            // answer is not reused from cache.
            context.Response.ClearHeaders();
            context.Response.StatusCode = 200;
            context.Response.Expires = 0;
            
            IPAddress address;
            // empty string if not found
            string emailAddressUser = string.Empty;
            
            // request result
            string rawPostData = new StreamReader(request.InputStream, request.ContentEncoding).ReadToEnd();
            JavaScriptSerializer serializer = new JavaScriptSerializer();
            // Malformed JSON makes Deserialize throw. A missing key leaves userName empty.
            Dictionary<string, string> dictionary = serializer.Deserialize<Dictionary<string, string>>(rawPostData);
            string userName = string.Empty;
            if (dictionary != null && dictionary.ContainsKey("BreachedUser"))
            {
                userName = dictionary["BreachedUser"];
            }

            // if not IP address, check it
            if (!IPAddress.TryParse(userName, out address))
            {
                var networkService = new NetworkService();
                emailAddressUser = networkService.GetUserEmailAddress(userName);
            }

            // avoids error, and will avoid further filtering
            var result = new { item = emailAddressUser };
            string status = JsonConvert.SerializeObject(result);

            // Synchronous http responses should be faster with the content length headers
            context.Response.AddHeader("Content-Length", status.Length.ToString());
            context.Response.ContentType = "text/plain";
            context.Response.Write(status);
            context.Response.Flush();
            // Skips the remaining pipeline events, so MVC routing never sees this request.
            context.ApplicationInstance.CompleteRequest();
        }
    }
}
