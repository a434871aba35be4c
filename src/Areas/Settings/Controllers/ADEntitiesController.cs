using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using LANDETRO.WebMonitor.UI.Infrastructure;
using ControllerBase = LANDETRO.WebMonitor.UI.Infrastructure.ControllerBase;
using LANDETRO.WebMonitor.UI.Services;

namespace LANDETRO.WebMonitor.UI.Areas.Settings.Controllers
{
    public class ADEntitiesController : ControllerBase
    {

        #region AD USERS AND GROUPS

        /// <summary>
        /// Get AD users
        /// </summary>
        [AjaxOnly]
        public ActionResult GetADUsers()
        {
            // return all AD users in JSON format
            IEnumerable<string> nUsers = NetworkService.GetNetworkUsers();
            // Json without JsonRequestBehavior.AllowGet refuses GET requests in ASP.NET MVC, so
            // the client must call these actions by POST.
            return Json(nUsers);
        }

        /// <summary>
        /// Get AD groups
        /// </summary>
        [AjaxOnly]
        public ActionResult GetADGroups()
        {
            // return all AD groups in JSON format
            IEnumerable<string> nGroups = NetworkService.GetNetworkGroups();
            return Json(nGroups);
        }

        /// <summary>
        /// Get AD e-mail addresses
        /// </summary>
        [AjaxOnly]
        public ActionResult GetADEmails()
        {
            IEnumerable<string> nEmailUsers = NetworkService.GetNetworkEmails();
            return Json(nEmailUsers);
        }

        /// <summary>
        /// Get all AD users and groups (combined)
        /// </summary>
        [AjaxOnly]
        public ActionResult GetADUsersGroups()
        {
            // return all AD users and groups in JSON format
            IEnumerable<string> nUsers = NetworkService.GetNetworkUsers();
            IEnumerable<string> nGroups = NetworkService.GetNetworkGroups();
            // Union drops duplicates with the default case-sensitive string comparison, so a name
            // that is both a user and a group appears once, users first.
            return Json(nUsers.Union(nGroups));
        }

        #endregion

        /// <summary>
        /// Get the list of AD users
        /// </summary>
        [AjaxOnly ]
        public ActionResult GetActiveDirectoryUsers()
        {
            IEnumerable<string> entities = NetworkService.GetNetworkUsers();
            // Each name becomes a select list item whose text and value are both the name. As with
            // Json, this JsonResult refuses GET requests.
            return new JsonResult
            {
                Data = new SelectList( entities )
            };
        }

        /// <summary>
        /// Get the list of AD groups
        /// </summary>
        [AjaxOnly]
        public ActionResult GetActiveDirectoryGroups()
        {
            IEnumerable<string> entities = NetworkService.GetNetworkGroups();
            return new JsonResult
            {
                Data = new SelectList( entities )
            };
        }

        /// <summary>
        /// Get AD groups and users
        /// </summary>
        [AjaxOnly]
        public ActionResult GetActiveDirectoryEntries()
        {
            IEnumerable<string> users = NetworkService.GetNetworkUsers();
            IEnumerable<string> groups = NetworkService.GetNetworkGroups();
            // Unlike GetADUsersGroups, Concat keeps duplicates and lists groups before users.
            IEnumerable<string> anyEntity = groups.Concat( users );

            return new JsonResult
            {
                Data = new SelectList( anyEntity )
            };
        }
    }
}
