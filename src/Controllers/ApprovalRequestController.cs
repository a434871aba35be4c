/*
 * Answers a POSTed URL approval request with a fixed success message wrapped in ResponceJson,
 * whatever values were posted.
 */
using System;
using System.Web;
using System.Web.Mvc;
using Newtonsoft.Json;

namespace LANDETRO.WebMonitor.UI.Controllers
{
    public class ApprovalRequestController : Controller
    {
        /// <summary>
        /// NoStore with a zero duration keeps each response from being cached.
        /// </summary>
        [OutputCache(NoStore = true, Duration = 0)]
        [HttpPost]
        public JsonResult Index(string BreachedURL, string BreachedPolicy, string BreacherEmail)
        {
            var response = new ResponceJson<string>(@"The URL approval request was succesfully sent.");

            return this.Json(response);
        }
    }
}
