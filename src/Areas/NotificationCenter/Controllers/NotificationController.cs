/*
 * Serves the notification center: the main page, a grid partial with a count for each type, a
 * sidebar, confirmation dialogs, and JSON endpoints that deny or approve temporary access
 * requests. The filter state lives in session under "NotificationFilterData", which holds the
 * search text and the selected notification types. NotificationGrid merges posted values into that
 * state. GetNotificationItems, SideBar and the count queries read it back through
 * GetNotificationData. Index and NotificationGrid store the date range on the HttpContext, and the
 * later queries read it from there. Every query is sent as a services-layer
 * NotificationCenterFilter, with UI NotificationType values mapped by AutoMapper.
 */
namespace LANDETRO.WebMonitor.UI.Areas.NotificationCenter.Controllers
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Web;
    using System.Web.Mvc;
    using LANDETRO.WebMonitor.UI.Areas.NotificationCenter.Models;
    using LANDETRO.WebMonitor.UI.Helpers;
    using LANDETRO.WebMonitor.UI.Infrastructure;
    using ControllerBase = LANDETRO.WebMonitor.UI.Infrastructure.ControllerBase;
    using LANDETRO.WebMonitor.UI.Models;
    using Telerik.Web.Mvc;
    using Resources = Resources.Resources;

    /// <summary>
    /// This authorization applies to every action in the controller. Approve also requires
    /// ViewSettingsAuthorize.
    /// </summary>
    [ViewDashboardAuthorize]
    public class NotificationController : LANDETRO.WebMonitor.UI.Infrastructure.ControllerBase
    {
        public ActionResult Index(JSDateRange jsDateRange, NotificationActionData data)
        {
            // Records the client's date range against the current HttpContext.
            // GetNotificationItems and the type counts read it back with
            // DateTimeHelper.GetDateRange.
            DateTimeHelper.SetDateRange(this.HttpContext, jsDateRange);

            this.ViewBag.AnonymizationEnabled = GeneralSettingsService.GetSettingsOptions().AnonymizationEnabled;

            return View(data);
        }

        public ActionResult NotificationGrid(JSDateRange jsDateRange, NotificationData data, int? pageSize)
        {
            DateTimeHelper.SetDateRange(this.HttpContext, jsDateRange);

            // The merge must run before GetNotificationData below, so that the counts use the
            // search text just posted.
            UpdateNotificationData(this.HttpContext, data);

            if (pageSize.HasValue)
            {
                // The page size is stored only when one is supplied, so a request without it keeps
                // the size stored earlier.
                this.Session["NotificationItemsGridPageSize"] = pageSize.Value;
            }

            var dictionary = new Dictionary<LANDETRO.WebMonitor.UI.Models.NotificationType, int>();

            var notificationData = GetNotificationData(HttpContext);
            var filter = ConvertToNotificationCenterFilter(notificationData);
            // Each count filter carries only the search text, the date range and one type, not the
            // selected types, paging or sort. Both types are therefore counted even when only
            // Warning is selected in the sidebar.
            var typeWarningFilter = GetCountFilterBType(LANDETRO.WebMonitor.UI.Models.NotificationType.Warning, filter.Name, DateTimeHelper.GetDateRange(this.HttpContext));
            var typeTemporaryAccessFilter = GetCountFilterBType(LANDETRO.WebMonitor.UI.Models.NotificationType.TemporaryAllowRequest, filter.Name, DateTimeHelper.GetDateRange(this.HttpContext));

            dictionary.Add(LANDETRO.WebMonitor.UI.Models.NotificationType.Warning, NotificationCenterService.GetNotificationCount(typeWarningFilter));
            dictionary.Add(LANDETRO.WebMonitor.UI.Models.NotificationType.TemporaryAllowRequest, NotificationCenterService.GetNotificationCount(typeTemporaryAccessFilter));

            // The counts are set on the posted object that goes to the view, not on the session
            // copy.
            data.FilterTypeCounts = dictionary;

            // Lets the view know whether approval is permitted, using the same settings permission
            // that guards Approve.
            this.ViewBag.ApproveAuthrozied = AuthorizationHelper.CanViewSettings(this.HttpContext, this.AuthorizationService);

            // Tells the browser not to store this response.
            Response.Cache.SetNoStore();
            return PartialView(data);
        }

        [HttpPost]
        public JsonResult Delete(IEnumerable<long> ids)
        {
            // The Select is lazy and runs at the ToArray call below. A null ids makes the LINQ
            // Select throw ArgumentNullException.
            IEnumerable<LANDETRO.WebMonitor.UI.Services.NotificationCenter.AccessApprovalAlertData> accessApprovalAlertData = ids.Select(id => new LANDETRO.WebMonitor.UI.Services.NotificationCenter.AccessApprovalAlertData() { AlertID = id });

            // A delete is sent as a denial with ExpiresAt set to the current time. The action
            // reports success whenever the call returns without throwing.
            NotificationCenterService.DenyTemporaryAccessRequest(new LANDETRO.WebMonitor.UI.Services.NotificationCenter.NotificationsCenterData()
                                                                                                                                {
                                                                                                                                    AccessApprovalAlerts = accessApprovalAlertData.ToArray(),
                                                                                                                                    ExpiresAt = DateTime.Now
                                                                                                                                });

            return this.Json(new { success = true });
        }

        [ViewSettingsAuthorize]
        [HttpPost]
        public ActionResult Approve(IEnumerable<long> ids, string date)
        {
            var expiredDate = DateTimeHelper.ParseDate(date);

            // A date equal to now is also rejected. In that case no service call is made and
            // success is false.
            if (expiredDate <= DateTime.Now)
            {
                return Json(new { success = false, message = Resources.PastDateWarning });
            }

            IEnumerable<LANDETRO.WebMonitor.UI.Services.NotificationCenter.AccessApprovalAlertData> accessApprovalAlertData = ids.Select(id => new LANDETRO.WebMonitor.UI.Services.NotificationCenter.AccessApprovalAlertData() { AlertID = id });

            // A non-null result lists the alert IDs that were not approved, each with a string,
            // and it is returned as invalidIDs. success stays true even then.
            IEnumerable<Tuple<long, string>> invalidIDs = NotificationCenterService.ApproveTemporaryAccessRequest(
                                                                                    new LANDETRO.WebMonitor.UI.Services.NotificationCenter.NotificationsCenterData()
                                                                                    {
                                                                                        AccessApprovalAlerts = accessApprovalAlertData.ToArray(),
                                                                                        ExpiresAt = expiredDate
                                                                                    });
            if (invalidIDs != null)
            {
                return Json(new { success = true, invalidIDs = invalidIDs });
            }

            return Json(new { success = true });
        }

        [GridAction(EnableCustomBinding = true)]
        public ActionResult GetNotificationItems(GridCommand command)
        {
            // The date range was stored earlier by Index or NotificationGrid.
            var dateRange = DateTimeHelper.GetDateRange(this.HttpContext).ToServicesDateRange();

            var pageInfo = new LANDETRO.WebMonitor.UI.Services.Models.PageInfo()
            {
                Page = command.Page,
                PageSize = command.PageSize
            };

            // When the grid sends no sort, rows are ordered by DateTime, newest first.
            var sortColumn = LANDETRO.WebMonitor.UI.Services.Models.SortColumn.DateTime;
            var sortOrder = LANDETRO.WebMonitor.UI.Services.Models.SortOrder.Descending;

            if (command.SortDescriptors.Any())
            {
                // Only the first sort descriptor is used. A member name that is not mapped throws
                // ArgumentOutOfRangeException.
                sortColumn = this.GetNotificationItemsSortColumn(command.SortDescriptors[0].Member);
                sortOrder = Helpers.SortingHelper.GetSortOrder(command.SortDescriptors[0].SortDirection);
            }

            var notificationData = GetNotificationData(HttpContext);

            // The session filter supplies the search text and selected types. The date range,
            // paging and sort from this request are then added to it.
            var filter = ConvertToNotificationCenterFilter(notificationData);
            filter.DateRange = dateRange;
            filter.PageInfo = pageInfo;
            filter.SortColumn = sortColumn;
            filter.SortOrder = sortOrder;

            IEnumerable<LANDETRO.WebMonitor.UI.Services.Models.Notification> notifications = NotificationCenterService.GetNotifications(filter);
            // The mapping is lazy and runs when the grid enumerates Data.
            IEnumerable<Models.Notification> notificationModels = notifications.Select(n => AutoMapper.Mapper.Map<Models.Notification>(n));

            // Total comes from a separate count call with the same filter, because the grid uses
            // it for paging.
            var gridModel = new GridModel { Data = notificationModels, Total = NotificationCenterService.GetNotificationCount(filter) };

            return this.PartialView(gridModel);
        }

        public ActionResult ConfirmDialog(NotificationActionData actionData)
        {
            var confirmModel = new Models.ConfirmDialog();

            Models.Notification notification = null;

            // Looks up every ID in actionData.ID, but only the first result decides IsValid and
            // the approval checks. IsValid is true when at least one notification is found.
            var searchForNotification = NotificationCenterService.GetNotificationsByID(actionData.ID);
            notification = AutoMapper.Mapper.Map<Models.Notification>(searchForNotification.FirstOrDefault());
            confirmModel.IsValid = notification != null;

            switch (actionData.NotificationAction)
            {
                case NotificationAction.Delete:
                    {
                        confirmModel.Header = Resources.DeleteNotification;
                        confirmModel.MessageContent = confirmModel.IsValid ? Resources.DeleteNotificationMessage : Resources.NotificationNotExists;
                        break;
                    }
                case NotificationAction.Approve:
                    {
                        confirmModel.Header = Resources.ApproveUserTemporaryAccess;

                        // Approval is offered only when the first notification exists, is a
                        // TemporaryAllowRequest and is not yet approved. A Warning notification
                        // gets the "not exists" message.
                        if (confirmModel.IsValid && notification.Type == LANDETRO.WebMonitor.UI.Models.NotificationType.TemporaryAllowRequest)
                        {
                            if (!notification.IsApproved)
                            {
                                confirmModel.MessageContent = Resources.ApproveTemporaryAccessMessage;
                                confirmModel.DetailsContent = notification.Details;
                            }
                            else
                            {
                                confirmModel.MessageContent = Resources.AccessRequestAlreadyApproved;
                                confirmModel.IsValid = false;
                            }
                        }
                        else
                        {
                            confirmModel.MessageContent = Resources.NotificationNotExists;
                            confirmModel.IsValid = false;
                        }

                        break;
                    }
                // DeleteAll and ApproveAll ignore the lookup result. IsValid keeps whatever value
                // the lookup set.
                case NotificationAction.DeleteAll:
                    {
                        confirmModel.Header = Resources.DeleteNotifications;
                        confirmModel.MessageContent = Resources.DeleteAllNotificationsMessage;
                        break;
                    }
                case NotificationAction.ApproveAll:
                    {
                        confirmModel.Header = Resources.ApproveTemporaryAccess;
                        confirmModel.MessageContent = Resources.ApproveAllTemporaryAccessMessage;
                        break;
                    }
                case NotificationAction.DeleteInvalid:
                    {
                        confirmModel.Header = Resources.DeleteInvalidRequests;
                        // Distinct removes repeated user names, so ["a","b","a"] is listed as
                        // "a<br>b".
                        confirmModel.MessageContent = confirmModel.IsValid ? GetInvalidAccessRequestMessageContent(actionData.InvalidUsers.Distinct()) : Resources.NotificationNotExists;
                        break;
                    }
            }

            // The posted IDs and action are passed back inside the dialog model.
            confirmModel.NotificationActionData = actionData;

            return PartialView(confirmModel);
        }

        public ActionResult SideBar()
        {
            var notificationData = GetNotificationData(HttpContext);

            // On a first visit this is the default selection of both types.
            return this.PartialView(notificationData.Filter);
        }

        /// <summary>
        /// Maps grid column member names to service sort columns. The switch is case-sensitive, so
        /// names must match exactly.
        /// </summary>
        private LANDETRO.WebMonitor.UI.Services.Models.SortColumn GetNotificationItemsSortColumn(string column)
        {
            switch (column)
            {
                case "Type":
                    return LANDETRO.WebMonitor.UI.Services.Models.SortColumn.Type;
                case "DateTime":
                    return LANDETRO.WebMonitor.UI.Services.Models.SortColumn.DateTime;
                case "Message":
                    return LANDETRO.WebMonitor.UI.Services.Models.SortColumn.Message;
                default:
                    break;
            }

            throw new ArgumentOutOfRangeException();
        }

        private NotificationData GetNotificationData(HttpContextBase context)
        {
            // An empty NotificationData sends UpdateNotificationData down its else branch, which
            // stores the default state.
            if (context.Session["NotificationFilterData"] == null)
            {
                 UpdateNotificationData(context, new NotificationData());
            }

            return context.Session["NotificationFilterData"] as NotificationData;
        }

        private void UpdateNotificationData(HttpContextBase context, NotificationData notificationData)         
        {
            // The existing session object is changed in place and then stored again.
            if (context.Session["NotificationFilterData"] != null)
            {
                var data = context.Session["NotificationFilterData"] as NotificationData;

                // A null or empty type list keeps the previous selection, so posting no types
                // leaves, for example, [Warning] as it was.
                if (notificationData.Filter != null && notificationData.Filter.Count() > 0)
                {
                    data.Filter = notificationData.Filter;
                }
                
                // The search text is always replaced, so a posted null clears the search.
                data.SearchText = notificationData.SearchText;

                context.Session["NotificationFilterData"] = data;
            }
            else
            {
                // On first use the posted values, including search text and types, are ignored.
                // The default state with both types is stored instead.
                context.Session["NotificationFilterData"] = new NotificationData()
                {
                    Filter = new List<LANDETRO.WebMonitor.UI.Models.NotificationType>() 
                    {
                        LANDETRO.WebMonitor.UI.Models.NotificationType.Warning,
                        LANDETRO.WebMonitor.UI.Models.NotificationType.TemporaryAllowRequest
                    }
                };
            }
        }

        private LANDETRO.WebMonitor.UI.Services.Models.NotificationCenterFilter ConvertToNotificationCenterFilter(NotificationData filter)
        {
            // A null type list becomes an empty Types sequence. The AutoMapper conversion is lazy.
            return new LANDETRO.WebMonitor.UI.Services.Models.NotificationCenterFilter()
            {
                Name = filter.SearchText,
                Types = filter.Filter != null ? filter.Filter.Select(f => AutoMapper.Mapper.Map<LANDETRO.WebMonitor.UI.Services.Models.NotificationType>(f)) : Enumerable.Empty<LANDETRO.WebMonitor.UI.Services.Models.NotificationType>()
            };
        }

        /// <summary>
        /// Builds a filter for a single type, used by NotificationGrid to count that type on its
        /// own.
        /// </summary>
        private LANDETRO.WebMonitor.UI.Services.Models.NotificationCenterFilter GetCountFilterBType(LANDETRO.WebMonitor.UI.Models.NotificationType type, string nameFilter, LANDETRO.WebMonitor.UI.Models.DateRange dateRange)
        {
            var filter = new LANDETRO.WebMonitor.UI.Services.Models.NotificationCenterFilter()
                {
                    Name = nameFilter,
                    Types = new List<LANDETRO.WebMonitor.UI.Services.Models.NotificationType>()
                                {
                                    AutoMapper.Mapper.Map<LANDETRO.WebMonitor.UI.Services.Models.NotificationType>(type)
                                },
                    DateRange = dateRange.ToServicesDateRange()
                };

            return filter;
        }

        private string GetInvalidAccessRequestMessageContent(IEnumerable<string> users)
        {
            // The user names are joined with HTML line breaks and placed into the localized
            // message's format placeholder.
            return string.Format(Resources.DeleteInvalidRequestsMessage, string.Join("<br>", users.ToArray()));
        }
    }
}
