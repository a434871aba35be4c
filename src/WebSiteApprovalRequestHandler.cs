using System;
using System.Web;
using LANDETRO.WebMonitor.UI.Services;
using LANDETRO.WebMonitor.UI.Helpers;
/// <summary>
/// This class is called from gloabal.asax Application_BeginRequest.
/// Its job is to check weather the current request is the approval
/// request send by Gateway server and in that case to handle it.
/// </summary>
namespace LANDETRO.WebMonitor.UI
{
    public class WebSiteApprovalRequestHandler
    {
        private const string ApprovalRequestUniqueID = "9a5ad141-5482-4dda-b2ea-1684d05bba5e";

        /// <summary>
        /// Entry point of approval request test. This is called from
        /// the Application_BeginRequest of Global.asax.
        /// </summary>
        public static void IfApprovalRequestSendOK(HttpContext context)
        {
            // Only POST requests are checked for the approval path, and all other methods pass
            // through untouched.
            if (context.Request.HttpMethod.Equals("POST", StringComparison.InvariantCultureIgnoreCase))
            {
                if (IsWebSiteApprovalRequest(context))
                {
                    HandleWebSiteApprovalRequest(context);
                }
            }
        }

        /// <summary>
        /// Looks for the unique GUID in the request string.
        /// Very fast and sufficient to identify the request.
        /// </summary>
        private static bool IsWebSiteApprovalRequest(HttpContext context)
        {
            // Matching is done on the path containing this GUID anywhere, so no routing or
            // authorization is involved.
            return context.Request.Url.AbsolutePath.Contains(ApprovalRequestUniqueID);
        }

        /// <summary>
        /// This writes a HTTP.200.0K response including a small message.
        /// This message is not used so far.
        /// </summary>
        private static void HandleWebSiteApprovalRequest(HttpContext context)
        {
            // write a tiny reply back:
            context.Response.ClearHeaders();

            //server will be ok handling this request
            context.Response.StatusCode = 200;

            //content will be dynamic and not cached
            context.Response.Expires = 0;

            //say what kind of content is this, in this case just some text
            string message = "The URL approval request was succesfully send.";
            // message.Length counts characters, which matches the byte count only while the text
            // stays single-byte in the response encoding.
            context.Response.AddHeader("Content-Length", message.Length.ToString());
            context.Response.ContentType = "text/plain";

            //write the message in response
            context.Response.Write(message);
            context.Response.Flush();
            // Closing the response ends the request here, so no MVC handler runs for the approval
            // call.
            context.Response.Close();
        }
    }
}
