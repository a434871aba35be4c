/*
 * Serves the real-time traffic dashboard: actions fetch the current connections from
 * RealTimeTrafficDataProvider, using a filter built from the request's category, domain, site and
 * user names, and render partial views or JSON. RealTimeContent in active-connections mode is the
 * only place that writes the connection list and the per-category, domain, site and user snapshots
 * to session. RealTimeTrafficGrid then copies one of these entity snapshots into the
 * CurrentEntities session entry, and the Telerik grid actions page and sort that session data. So
 * the session-backed grids show rows only after RealTimeContent has run in that mode. Other
 * actions fetch fresh data on each call: a JSON summary of connections and bytes, a top-ten list
 * by download, and termination of chosen connections.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using System.ComponentModel;
using LANDETRO.WebMonitor.UI.Areas.Dashboard.Models;
using LANDETRO.WebMonitor.UI.Models;
using Telerik.Web.Mvc;
using LANDETRO.WebMonitor.UI.Infrastructure;
using ControllerBase = LANDETRO.WebMonitor.UI.Infrastructure.ControllerBase;
using LANDETRO.WebMonitor.UI.Helpers;
using LANDETRO.WebMonitor.UI.Services.Models;
using PageType = LANDETRO.WebMonitor.UI.Models.PageType;

namespace LANDETRO.WebMonitor.UI.Areas.Dashboard.Controllers
{
    /// <summary>
    /// Both authorization attributes apply to every action, so a caller needs dashboard rights as
    /// well as real-time traffic rights.
    /// </summary>
    [ViewDashboardAuthorize]
    [ViewRealTimeTrafficAuthorize]
    public class RealTimeTrafficController : Infrastructure.ControllerBase
    {
        public ActionResult Index(RealTimeTrafficData data)
        {
            // Records the incoming page data for the real-time traffic page type before the view
            // is built.
            PageDataHelper.UpdatePageData(HttpContext, data, PageType.RealTimeTraffic);

            CreateFilter(data);

            // SetNoStore sends Cache-Control: no-store, so browsers and proxies keep no copy of
            // the live traffic page.
            Response.Cache.SetNoStore();
            return View(data);
        }

        /// <summary>
        /// Groups connections by the key the caller picks and sums both byte directions per group.
        /// For example, two connections in one category with 100/50 and 200/0 bytes received/sent
        /// give Bandwidth 350 and Requests 2. The result is lazy, so callers call ToList to fix one
        /// snapshot.
        /// </summary>
        private IEnumerable<RealTimeEntity> GetRealTimeEntitiesFromConnections(IEnumerable<ConnectionData> currentConnections, Func<ConnectionData, String> keySelector)
        {
            var entities = from c in currentConnections
                           group c by keySelector(c);

            return entities.Select(g => new RealTimeEntity
            {
                Name = g.Key,
                Bandwidth = g.Sum(conn => (long)conn.BytesReceived) + g.Sum(conn => (long)conn.BytesSent),
                Requests = g.Count()
            });
        }

        /// <summary>
        /// Maps each raw connection one to one into the view type, widening the byte counters to
        /// long; the kill ID and kill pass travel along so the rows can later be passed to
        /// TerminateConnections.
        /// </summary>
        private IEnumerable<RealTimeConnection> GetRealTimeConnectionsFromConnections(IEnumerable<ConnectionData> currentConnections)
        {
            return from connection in currentConnections
                   select new RealTimeConnection()
                   {
                       Downloaded = (long)connection.BytesReceived,
                       ID = connection.KillID,
                       KillPass = connection.KillPass,
                       IP = connection.IP,
                       RequestStatus = connection.Status,
                       Uploaded = (long)connection.BytesSent,
                       URL = connection.URL,
                       User = connection.User,
                       IPUser = connection.IPUser //for authentication mode user(ip)
                   };
        }

        public ActionResult RealTimeContent(RealTimeTrafficData data, int refreshInterval)
        {
            PageDataHelper.UpdatePageData(HttpContext, data, PageType.RealTimeTraffic);

            ActionResult actionResult = null;
            var filter = CreateFilter(data);
            // The refresh interval arrives in seconds and is handed to the provider as a TimeSpan;
            // for example, 5 becomes five seconds.
            var currentConnections = RealTimeTrafficDataProvider.GetConnections(filter, TimeSpan.FromSeconds(refreshInterval));
            // If TrafficType matches none of the three cases, actionResult stays null and that
            // null is returned.
            switch (data.TrafficType)
            {
                case TrafficType.ActiveConnections:
                    // Only active connections reach the session snapshots below, so the
                    // active-connections grids never list inactive ones.
                    currentConnections = currentConnections.Where(c => c.IsActive); 
                    
                    // These session entries feed the grid actions below. They are written only
                    // here, so until this view has loaded at least once, the grids fall back to
                    // empty sequences. The stored values are lists: the snapshot of this request.
                    Session["CurrentConnections"] = GetRealTimeConnectionsFromConnections(currentConnections).ToList();
                    Session["CurrentCategories"] = GetRealTimeEntitiesFromConnections(currentConnections, c => c.Category).ToList();
                    Session["CurrentDomains"] = GetRealTimeEntitiesFromConnections(currentConnections, c => c.Domain).ToList();
                    Session["CurrentSites"] = GetRealTimeEntitiesFromConnections(currentConnections, c => c.Site).ToList();
                    // The users grid is grouped by IPUser rather than User, so in user(ip)
                    // authentication mode each user and IP pair forms its own row.
                    Session["CurrentUsers"] = GetRealTimeEntitiesFromConnections(currentConnections, c => c.IPUser).ToList();

                    actionResult = PartialView("RealTimeActiveConnections", data);
                    break;

                case TrafficType.Bandwidth:
                     // Bandwidth mode and Activity mode both take the ten connections with the
                     // most downloaded bytes from the full, unfiltered-by-activity set; neither
                     // mode touches session.
                     ViewBag.TopConnections =
                         GetRealTimeConnectionsFromConnections(currentConnections).OrderByDescending(o => o.Downloaded).Take(10);

                    actionResult = PartialView("RealTimeBandwidth", data);
                    break;

                case TrafficType.Activity:
                     ViewBag.TopConnections =
                         GetRealTimeConnectionsFromConnections(currentConnections).OrderByDescending(o => o.Downloaded).Take(10);

                    actionResult = PartialView("RealTimeActivity", data);
                    break;
            }

            Response.Cache.SetNoStore();
            return actionResult;
        }

        public ActionResult RealTimeTrafficDetails(RealTimeTrafficData data)
        {
            PageDataHelper.UpdatePageData(HttpContext, data, PageType.RealTimeTraffic);

            Response.Cache.SetNoStore();
            return PartialView(data);
        }

        /// <summary>
        /// Display traffic list. Uses pagination and it is configurable
        /// </summary>
        public ActionResult RealTimeTrafficList(RealTimeTrafficData data, int? pageSize)
        {
            // The page size is stored only when supplied, so a later request without one keeps the
            // earlier value.
            if (pageSize.HasValue)
            {
                Session["TrafficListPageSize"] = pageSize.Value;
            }

            Response.Cache.SetNoStore();
            return PartialView(data);
        }

        /// <summary>
        /// Display grid. Uses pagination and sorting
        /// </summary>
        public ActionResult RealTimeTrafficGrid(RealTimeTrafficData data, int? pageSize)
        {
            if (pageSize.HasValue)
            {
                // This uses a separate session key from the traffic list, so the entity grids and
                // the connection list keep their own page sizes.
                Session["PageSize"] = pageSize.Value;
            }

            CreateFilter(data);
            IEnumerable<RealTimeEntity> entities = null;

            // Picks which stored snapshot backs the grid; for Websites, the first sub-index shows
            // domains and any other sub-index shows sites. A missing session entry yields an empty
            // sequence.
            switch (data.GridType)
            {
                case GridType.Categories:
                    entities = (Session["CurrentCategories"] as IEnumerable<RealTimeEntity>) ?? Enumerable.Empty<RealTimeEntity>();

                    break;
                case GridType.Users:
                    entities = (Session["CurrentUsers"] as IEnumerable<RealTimeEntity>) ?? Enumerable.Empty<RealTimeEntity>();
                    break;

                case GridType.Websites:
                    if (data.GridSubIndex == GridSubIndex.First)
                    {
                        entities = (Session["CurrentDomains"] as IEnumerable<RealTimeEntity>) ?? Enumerable.Empty<RealTimeEntity>();
                    }
                    else
                    {
                        entities = (Session["CurrentSites"] as IEnumerable<RealTimeEntity>) ?? Enumerable.Empty<RealTimeEntity>();
                    }
                    break;
            }

            if (!string.IsNullOrEmpty(data.SearchText))
            {
                // The search is case-insensitive by lowering both sides; for example, "News"
                // matches a name "world news".
                entities = entities.Where(ent => ent.Name.ToLower().Contains(data.SearchText.ToLower()));
            }

            // GetRealTimeItems reads this entry, so the grid shows whatever set and search were
            // chosen here. When a search is given, what is stored is a deferred query over the
            // stored list.
            Session["CurrentEntities"] = entities;
            Response.Cache.SetNoStore();

            return PartialView(data);
        }


        /// <summary>
        /// Polled with POST; each call fetches connections afresh, unlike the session-backed grid
        /// actions.
        /// </summary>
        [HttpPost]
        public ActionResult GetActivityAndBandwidthUsage(RealTimeTrafficData data, int refreshInterval)
        {

            var filter = CreateFilter(data);

            Response.Cache.SetNoStore();
            var allConnections = RealTimeTrafficDataProvider.GetConnections(filter, TimeSpan.FromSeconds(refreshInterval));

            var stats = GetConnectionsStatistics(allConnections);
            
            // The count is every connection the provider returned for the filter, and the bytes
            // are received plus sent summed over them.
            return Json(new { numOfConnections = stats.ActiveConnectionsCount, bytesTransffered =  stats.BytesReceived + stats.BytesSent });
        }



        /// <summary>
        /// Gets the connections statistics.
        /// </summary>
        /// <param name="allConnections">All connections.</param>
        private ConnectionsStatistics GetConnectionsStatistics(IEnumerable<ConnectionData> allConnections)
        {
            // The input is enumerated twice, once by Count and once by the loop, so a lazy source
            // is evaluated twice.
            var stats = new ConnectionsStatistics();

            stats.ActiveConnectionsCount = allConnections.Count();
            foreach (var connection in allConnections)
            {
                stats.BytesReceived += connection.BytesReceived;
                stats.BytesSent += connection.BytesSent;
            }


            return stats;
        }



        /// <summary>
        /// POST with an anti-forgery token is required; the posted rows, including their kill IDs
        /// and passes, go unchanged to the provider.
        /// </summary>
        [HttpPost, ValidateAntiForgeryToken]
        public void TerminateConnections(IEnumerable<RealTimeConnection> processes)
        {
            RealTimeTrafficDataProvider.TerminateConnections(processes);
        }

        #region Partial content

        #region Grids

        /// <summary>
        /// Real time process list partial view
        /// </summary>
        [GridAction(EnableCustomBinding = true)]
        public ActionResult RealTimeTrafficListItems(GridCommand command, RealTimeTrafficData data)
        {
            // Reads the snapshot written by RealTimeContent; with none yet stored, the grid is
            // empty.
            var connections = Session["CurrentConnections"] as IEnumerable<RealTimeConnection> ?? Enumerable.Empty<RealTimeConnection>();

            // Only the first sort descriptor is used. An unknown member leaves the current order,
            // though a descending request still reverses it.
            if (command.SortDescriptors.Any())
            {
                switch (command.SortDescriptors[0].Member)
                {
                    case "IP":
                        connections = connections.OrderBy(o => o.IP);
                        break;

                    case "ShortUrl":
                        connections = connections.OrderBy(o => o.URL);
                        break;

                    case "Status":
                        connections = connections.OrderBy(o => o.RequestStatus.ToString());
                        break;

                    case "Downloaded":
                        connections = connections.OrderBy(o => o.Downloaded);
                        break;

                    case "Uploaded":
                        connections = connections.OrderBy(o => o.Uploaded);
                        break;
                }

                if (command.SortDescriptors[0].SortDirection == ListSortDirection.Descending)
                {
                    // Descending order is obtained by reversing the ascending order, so items with
                    // equal keys also come out in reverse of their earlier order.
                    connections = connections.Reverse();
                }

                // The sorted sequence is written back, so later page requests without a sort keep
                // this order.
                Session["CurrentConnections"] = connections;
            }

            // Page numbers start at 1; for page 3 with page size 10, the first 20 items are
            // skipped and rows 21 to 30 are shown.
            var pageConnections = connections.Skip((command.Page - 1) * command.PageSize).Take(command.PageSize);

            // Index continues across pages, so row numbers stay unique; Total counts the whole
            // stored sequence, which the grid needs to build its pager.
            GridModel model = new GridModel
                                  {
                                      Data = pageConnections.Select((p,i) => new RealTimeProcess
                                          {
                                              ID = p.ID,
                                              KillPass = p.KillPass,
                                              Downloaded = Converter.ToSizeString(p.Downloaded),
                                              Index = i + (command.Page - 1) * command.PageSize + 1,
                                              IP = p.IP,
                                              ShortUrl = Converter.ToShortUrlString(p.URL),
                                              Status = p.RequestStatus.ToString(),
                                              Uploaded = Converter.ToSizeString(p.Uploaded),
                                              Url = p.URL,
                                              User = p.User
                                          }),
                                      Total = connections.Count()
                                  };
            return PartialView(model);
        }

        /// <summary>
        /// Real time categories/users/websites list partial views
        /// </summary>
        [GridAction(EnableCustomBinding = true)]
        public ActionResult GetRealTimeItems(GridCommand command, RealTimeTrafficData data)
        {
            // Reads the set chosen by RealTimeTrafficGrid; with none yet stored, the grid is
            // empty.
            var entities = Session["CurrentEntities"] as IEnumerable<RealTimeEntity> ?? Enumerable.Empty<RealTimeEntity>();

            // Sorting follows the same rules as the connection list: first descriptor only,
            // descending by reversal, and the result stored back for later pages.
            if (command.SortDescriptors.Any())
            {
                switch (command.SortDescriptors[0].Member)
                {
                    case "Name":
                        entities = entities.OrderBy(o => o.Name);
                        break;

                    case "Requests":
                        entities = entities.OrderBy(o => o.Requests);
                        break;

                    case "Bandwidth":
                        entities = entities.OrderBy(o => o.Bandwidth);
                        break;
                }

                if (command.SortDescriptors[0].SortDirection == ListSortDirection.Descending)
                {
                    entities = entities.Reverse();
                }

                Session["CurrentEntities"] = entities;
            }

            IEnumerable<RealTimeEntity> items = null;
            // The search text is applied again here from this request's data, before paging, so
            // only matching names fill the page.
            if (!string.IsNullOrEmpty(data.SearchText))
            {
                items = entities
                        .Where(c => c.Name.ToLower().Contains(data.SearchText.ToLower()))
                        .Skip((command.Page - 1) * command.PageSize)
                        .Take(command.PageSize);

                var count = entities.Count(c => c.Name.ToLower().Contains(data.SearchText.ToLower()));
            }
            else
            {
                items = entities.Skip((command.Page - 1) * command.PageSize).Take(command.PageSize);
                var count = entities.Count();
            }

            // EncodedName carries the URL-encoded name for use in links, while Name stays readable
            // for display.
            GridModel model = new GridModel
            {
                Data = items.Select((s, i) => new RealTimeTrafficViewModel
                {
                    Index = i + (command.Page - 1) * command.PageSize + 1,
                    Name = s.Name,
                    EncodedName = Server.UrlEncode(s.Name),
                    Bandwidth = Converter.ToSizeString(s.Bandwidth),
                    Requests = s.Requests
                }),
                Total = entities.Count()
            };

            return PartialView(model);
        }

        /// <summary>
        /// Builds the top-ten list from a fresh fetch on every call rather than from session, so
        /// its rows reflect the newest data.
        /// </summary>
        [GridAction(EnableCustomBinding = true)]
        public ActionResult GetRealTimeProcesses(GridCommand command, RealTimeTrafficData data, int refreshInterval)
        {
            PageDataHelper.UpdatePageData(HttpContext, data, PageType.RealTimeTraffic);

            var filter = CreateFilter(data);

            var allConnections = RealTimeTrafficDataProvider.GetConnections(filter, TimeSpan.FromSeconds(refreshInterval));
            var topConnections = GetRealTimeConnectionsFromConnections(allConnections).OrderByDescending(o => o.Downloaded).Take(10);

            var realTimeProcesses = topConnections.Select((p, i) => new RealTimeProcess
                {
                    Downloaded = Converter.ToSizeString(p.Downloaded),
                    ID = p.ID,
                    Index = i + 1,
                    IP = p.IP,
                    ShortUrl = Converter.ToShortUrlString(p.URL),
                    Status = p.RequestStatus.ToString(),
                    Uploaded = Converter.ToSizeString(p.Uploaded),
                    Url = p.URL,
                    User = p.User
                });

            return PartialView(new GridModel { Data = realTimeProcesses});
        }

        #endregion

        #endregion

        #region private methods

        /// <summary>
        /// Copies the four drill-down names from the request into the provider's filter; every
        /// action that fetches or displays traffic builds it the same way.
        /// </summary>
        private RealTimeFilter CreateFilter(RealTimeTrafficData data)
        {
            return new RealTimeFilter
            {
                Category = data.CategoryName,
                Domain = data.DomainName,
                Site = data.SiteName,
                User = data.UserName
                
            };
        }

        #endregion
    }
}
