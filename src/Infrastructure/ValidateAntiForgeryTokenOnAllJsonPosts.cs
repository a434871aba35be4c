extern alias webpages;
using System;
using System.Web;
using webpages::System.Web.Helpers;
using System.Web.Mvc;

namespace LANDETRO.WebMonitor.UI.Infrastructure
{
    /// <summary>
    /// Validate the anti-forgery token on all posts (not just for post requests originating using Ajax).
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class ValidateAntiForgeryTokenOnAllJsonPosts : AuthorizeAttribute
    {
        /// <summary>
        /// Every POST is checked, not only Ajax ones, so a form post without a token still fails
        /// validation instead of slipping through.
        /// </summary>
        public override void OnAuthorization(AuthorizationContext filterContext)
        {
            HttpRequestBase request = filterContext.HttpContext.Request;

            if (request.HttpMethod == "POST")
            {
                // A missing anti-forgery cookie becomes a null value, which the Validate call
                // below rejects.
                HttpCookie cookie = request.Cookies[AntiForgeryConfig.CookieName];
                string cookieValue = cookie != null ? cookie.Value : null;
                
                //Per default the AjaxRequestExtensions will add a header which is automatically send by jquery 
                //and MS ajax client even for every get request
                //therefore we check first if it's really an ajax request
                if (request.IsAjaxRequest())
                {
                    // Ajax posts carry the token in a request header, since a JSON body has no
                    // form field to hold it; where no such header arrives (a header whose name holds
                    // underscores does not pass the FastCGI host), the posted form field is taken.
                    AntiForgery.Validate(cookieValue, request.Headers["__RequestVerificationToken"] ?? request.Form["__RequestVerificationToken"]);
                    return;
                }
                else
                {
                    // Form posts that carry the token field are validated directly against the
                    // cookie value.
                    if (request.Form.Get("__RequestVerificationToken") != null)
                    {
                        AntiForgery.Validate(cookieValue, request.Form["__RequestVerificationToken"]);
                        return;
                    }
                }
                // With no token field present, the stock attribute runs its own check, which fails
                // the request.
                ValidateAntiForgeryTokenAttribute validateToken = new ValidateAntiForgeryTokenAttribute();
                validateToken.OnAuthorization(filterContext); 
            }
        
        }

    }
}
