/*
 * Builds the navigation menu from the Web.sitemap file in the application's physical root, which
 * is read again on every Index request. Index loads the XML and passes its top-level elements to
 * GetMenuItems. GetMenuItems walks them recursively and creates one MenuItemModel per element.
 * Each item's link target comes from the first child of siteMapNode.Routes, and its child items
 * come from siteMapNode.Nodes. On the way, items that fail an AuthorizationHelper check on their
 * area or controller are dropped, items whose routes match the current request are marked
 * selected, and titles are resolved through GetItemTitle.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web.Mvc;
using System.Web.Routing;
using System.Xml.Linq;
using LANDETRO.WebMonitor.UI.Helpers;
using LANDETRO.WebMonitor.UI.Infrastructure;
using LANDETRO.WebMonitor.UI.Models;
using LANDETRO.WebMonitor.UI.Services;

namespace LANDETRO.WebMonitor.UI.Controllers
{
    /// <summary>
    /// Menu controller
    /// </summary>
    public class MenuController : Infrastructure.ControllerBase
	{
        /// <summary>
        /// Default action
        /// </summary>
        /// <returns></returns>
        public ActionResult Index()
        {
            // PhysicalApplicationPath is the root folder of the running application, so the
            // sitemap must sit there under exactly this name, and the StreamReader constructor
            // throws if the file is missing.
            string currentFilePath = Path.Combine(HttpContext.Request.PhysicalApplicationPath, "Web.sitemap");

            using (StreamReader reader = new StreamReader(currentFilePath))
            {
                XDocument document = XDocument.Load(reader);
                // Only the root's direct children become top-level items; deeper levels come from
                // the recursion inside GetMenuItems. The request context supplies the current
                // route, which is used for selection matching.
                IEnumerable<MenuItemModel> menuItems = GetMenuItems(document.Root.Elements(),HttpContext.Request.RequestContext);
                return PartialView(menuItems);            
            }
        }

        /// <summary>
        /// Gets the menu items.
        /// </summary>
        /// <param name="elements">The elements.</param>
        /// <param name="requestContext">The request context.</param>
        /// <param name="parentItem">The parent item.</param>
        /// <returns></returns>
        private IEnumerable<MenuItemModel> GetMenuItems(IEnumerable<XElement> elements, RequestContext requestContext, MenuItemModel parentItem = null)
        {
            // Returns the kept items in sitemap order. parentItem is null at the top level and is
            // the enclosing item on recursive calls. An element is left out only when it has
            // routes and a permission check below hides it, and its whole subtree goes with it.
            List<MenuItemModel>  menuItems = new List<MenuItemModel>();
            MenuItemModel menuItem;
            foreach (var element in elements)
            {
                menuItem = new MenuItemModel();
                if (parentItem != null)
                {
                    menuItem.Parent = parentItem;
                }
                if (element.Attribute("description") != null)
                {
                    menuItem.Description = element.Attribute("description").Value;
                }
                if (element.Attribute("image") != null)
                {
                    menuItem.ImagePath = element.Attribute("image").Value;
                }
                if (element.Attribute("selectedImage") != null)
                {
                    menuItem.SelectedImagePath = element.Attribute("selectedImage").Value;
                }

                // When the element has no title attribute, GetItemTitle returns "-".
                menuItem.Title = GetItemTitle(element);
                
                string currentArea = string.Empty;
                string currentController = string.Empty;
                string currentAction = string.Empty;

                // The area is read from DataTokens, while controller and action come from route
                // Values. Any entry that is missing stays empty, so a route element that names
                // that part cannot match it.
                if (requestContext.RouteData.DataTokens.ContainsKey("area"))
                {
                    currentArea = requestContext.RouteData.DataTokens["area"].ToString();
                }

                if (requestContext.RouteData.Values.ContainsKey("controller"))
                {
                    currentController = requestContext.RouteData.Values["controller"].ToString();
                }

                if (requestContext.RouteData.Values.ContainsKey("action"))
                {
                    currentAction = requestContext.RouteData.Values["action"].ToString();
                }

                if (element.Element("siteMapNode.Routes") != null)
                {
                    // Area, Controller and Action are taken from the first route child only. The
                    // selection test below checks every route child, so an item can be selected
                    // through a later route while still linking to the first.
                    XElement routes = element.Element("siteMapNode.Routes").Nodes().Cast<XElement>().First();

                    if (routes.Attribute("area") != null)
                    {
                        menuItem.Area = routes.Attribute("area").Value;
                    }

                    if (routes.Attribute("controller") != null)
                    {
                        menuItem.Controller = routes.Attribute("controller").Value;
                    }

                    if (routes.Attribute("action") != null)
                    {
                        menuItem.Action = routes.Attribute("action").Value;
                    }


                    menuItem.IsSelected = GetItemIsSelected(element,currentArea,currentController,currentAction);

                    //check permissions
                    bool isVisible = true;
                    // The controller switch runs after the area switch and, when it matches,
                    // overwrites the area result. For example, an item with area Reports and
                    // controller Quotas is shown or hidden by CanViewQuotas alone. Areas and
                    // controllers not listed here leave the item visible.
                    switch (menuItem.Area)
                    {
                        case "Dashboard":
                            isVisible = AuthorizationHelper.CanViewDashboards(this.HttpContext,AuthorizationService);
                            break;
                        case "Reports":
                            isVisible = AuthorizationHelper.CanViewReports(this.HttpContext, AuthorizationService);
                            break;
                        case "Settings":
                            isVisible = AuthorizationHelper.CanViewSettings(this.HttpContext, AuthorizationService);
                            break;

                    }
                    switch (menuItem.Controller)
                    {
                        case "Quarantine":
                            isVisible = AuthorizationHelper.CanViewQuarantine(this.HttpContext, AuthorizationService);
                            break;
                        case "RealTimeTraffic":
                            isVisible = AuthorizationHelper.CanViewRealTimeTraffic(this.HttpContext, AuthorizationService);
                            break;
                        case "Quotas":
                            isVisible = AuthorizationHelper.CanViewQuotas(this.HttpContext, AuthorizationService);
                            break;
                    }
                    if (!isVisible)
                    {
                        // Skipping at this point leaves the item out of the list and never reads
                        // its siteMapNode.Nodes, so none of its children appear either.
                        continue;  
                    }
                }

                // Selection climbs a single level. This check marks the item's parent before the
                // recursion below reads the item's own children, so when a child later marks this
                // item, the step that would lift the mark further has already run.
                if (menuItem.IsSelected)
                {
                    if(parentItem != null)
                        parentItem.IsSelected = true;

                }
                // Children of a Dashboard item are not built when dashboards may not be viewed.
                // SubItems is then null rather than an empty list.
                if (element.Element("siteMapNode.Nodes") != null)
                {
                    //do not add subitems that are not accessible
                    if (menuItem.Area.Equals("Dashboard", System.StringComparison.InvariantCultureIgnoreCase) &&
                        !AuthorizationHelper.CanViewDashboards(this.HttpContext, AuthorizationService))
                    {
                        menuItem.SubItems = null;
                    }
                    else
                    {
                        // This item is passed as the parent, so each child can set Parent and
                        // raise IsSelected on it.
                        menuItem.SubItems = GetMenuItems(element.Element("siteMapNode.Nodes").Nodes().Cast<XElement>(), requestContext, menuItem);
                    }
                }
                menuItems.Add(menuItem);
            }


            return menuItems;
        }

        /// <summary>
        /// Gets the item title.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <returns></returns>
        private string GetItemTitle(XElement element)
        {
            // Titles that start with $resources: (any case) are looked up in the resource set, and
            // other titles are used as written. Example: "$resources:Resources, MenuHome" loses
            // its prefix and becomes "Resources, MenuHome". Splitting on commas and spaces, with
            // empty entries removed, gives ["Resources", "MenuHome"], and index 1, "MenuHome", is
            // the key. ResourceManager.GetString returns null for an unknown key.
            string title = "-";

            if (element.Attribute("title") != null)
            {
                string attrTitle = element.Attribute("title").Value;

                if (attrTitle.StartsWith("$resources:",System.StringComparison.InvariantCultureIgnoreCase))
                {
                    attrTitle = attrTitle.Substring("$resources:".Length);
                    string resourceKey = attrTitle.Split(new[] { ',', ' ' }, System.StringSplitOptions.RemoveEmptyEntries)[1];

                    title = Resources.Resources.ResourceManager.GetString(resourceKey);
                }
                else
                {
                    title = attrTitle;
                }
            }

            return title;
        }

        /// <summary>
        /// Gets the item is selected.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="area">The area.</param>
        /// <param name="controller">The controller.</param>
        /// <param name="action">The action.</param>
        /// <returns></returns>
        private bool GetItemIsSelected(XElement element, string area, string controller, string action)
        {
            // Each route child is tested in turn. result starts at true, and every attribute the
            // route names must equal the current value, ignoring case. The first full match ends
            // the loop. A route that names no attributes matches any request, and with no route
            // children the result stays false.
            bool result = false;

            // The only caller invokes this method after confirming that siteMapNode.Routes exists.
            XElement routes = element.Element("siteMapNode.Routes");

            IEnumerable<XElement> routesEnumerable = routes.Nodes().Cast<XElement>();
            foreach (XElement routeElement in routesEnumerable)
            {
                result = true;
                if (routeElement.Attribute("area") != null)
                {
                    // Example: a route with area Reports and controller Quotas matches area
                    // reports with controller quotas and any action.
                    result &= routeElement.Attribute("area").Value.Equals(area, System.StringComparison.InvariantCultureIgnoreCase);
                }

                if (routeElement.Attribute("controller") != null)
                {
                    result &= routeElement.Attribute("controller").Value.Equals(controller, System.StringComparison.InvariantCultureIgnoreCase);
                }

                if (routeElement.Attribute("action") != null)
                {
                    result &= routeElement.Attribute("action").Value.Equals(action, System.StringComparison.InvariantCultureIgnoreCase);
                }

                if (result)
                {
                    break;
                }
            }

            return result;
        }
    }
}
