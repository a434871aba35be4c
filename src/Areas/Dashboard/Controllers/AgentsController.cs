/*
 * Serves the agents dashboard page and its grids. Index records the requested date range and page
 * data, and the two grid actions render partial views and keep a chosen page size in session.
 * GetAgentsItems answers the grid's custom binding request: it turns the posted AgentsData into a
 * Filter with paging and sorting, then asks AgentsInfoService for one page of rows plus the total
 * count.
 */
using System;
using System.Linq;
using System.Web.Mvc;
using LANDETRO.WebMonitor.UI.Areas.Dashboard.Models;
using LANDETRO.WebMonitor.UI.Helpers;
using LANDETRO.WebMonitor.UI.Infrastructure;
using LANDETRO.WebMonitor.UI.Models;
using LANDETRO.WebMonitor.UI.Services;
using LANDETRO.WebMonitor.UI.Services.Models;
using Telerik.Web.Mvc;
using ControllerBase = LANDETRO.WebMonitor.UI.Infrastructure.ControllerBase;
using Filter = LANDETRO.WebMonitor.UI.Services.Models.Filter;
using PageType = LANDETRO.WebMonitor.UI.Models.PageType;

namespace LANDETRO.WebMonitor.UI.Areas.Dashboard.Controllers
{
	[ViewDashboardAuthorize]
	public class AgentsController : ControllerBase
	{
		#region Actions

		public ActionResult Index(JSDateRange jsDateRange, AgentsData data)
		{
			DateTimeHelper.SetDateRange(HttpContext, jsDateRange);
			// The last argument is true only when the request carried a date range type.
			PageDataHelper.UpdatePageData(HttpContext, data, PageType.Agents, jsDateRange.DateRangeType != null);
			// No-store stops the browser from showing a cached copy of the page.
			Response.Cache.SetNoStore();

			return View(data);
		}

		public ActionResult AgentsItemsGrid(AgentsData data, int? pageSize)
		{
			PageDataHelper.UpdatePageData(HttpContext, data, PageType.Agents);
			// This grid keeps its size under its own session key, apart from the "PageSize" key
			// the statistics grid uses.
			if (pageSize != null)
				Session["AgentsItemsGridPageSize"] = pageSize.Value;
			// SearchText becomes Filter.Name in ConvertAgentsFilter, so the items grid searches by
			// the user name.
			data.SearchText = data.UserName;
			Response.Cache.SetNoStore();

			return PartialView(data);
		}


		public ActionResult AgentsStatisticsGrid(AgentsData data, int? pageSize)
		{
			PageDataHelper.UpdatePageData(HttpContext, data, PageType.Agents);
			if (pageSize != null)
				Session["PageSize"] = pageSize.Value;
			Response.Cache.SetNoStore();

			return PartialView(data);
		}

		[GridAction(EnableCustomBinding = true)]
		public ActionResult GetAgentsItems(GridCommand command, AgentsData data)
		{
			var pageInfo = new PageInfo
			{
				Page = command.Page,
				PageSize = command.PageSize
			};

			// Without a sort descriptor the grid sorts by agent IP, descending; when there are
			// several, only the first one is used.
			var sortColumn = SortColumn.AgentIp;
			var sortOrder = SortOrder.Descending;
			if (command.SortDescriptors.Any())
			{
				sortColumn = GetAgentsItemsSortColumn(command.SortDescriptors[0].Member);
				sortOrder = SortingHelper.GetSortOrder(command.SortDescriptors[0].SortDirection);
			}

			var filter = ConvertAgentsFilter(data);
			filter.PageInfo = pageInfo;
			filter.SortColumn = sortColumn;
			filter.SortOrder = sortOrder;

			var items = AgentsInfoService.GetAgentsInfo(filter);

			var lines = items.Select((u, i) => new AgentsGridLine
			{
				ID = u.ID,
				IP = u.IP,
				Build = u.Build,
				LastRequest = u.LastRequest,
				Version = u.Version,
				Outdated = u.Outdated
			});
			// Total comes from a separate count query over the same filter, so the grid can work
			// out its page count.
			var grid = new GridModel
			{
				Data = lines,
				Total = AgentsInfoService.GetAgentsInfoCount(filter)
			};
			return PartialView(grid);
		}

		#endregion

		#region Misc

		private Filter ConvertAgentsFilter(AgentsData data)
		{
			Filter filter = new Filter()
			{
				Username = data.UserName,
				Name = data.SearchText,
				LastRequest = data.LastRequest,
				AgentVersion = data.AgentVersion
			};


			// Any grid type other than AgentVersion, including an unset one, filters by agent IP.
			switch (data.GridType)
			{
				case GridType.AgentVersion:
					filter.Type = FilterType.AgentVersion;
					break;
				default:
					filter.Type = FilterType.AgentIp;
					break;
			}

			return filter;
		}

		private SortColumn GetAgentsItemsSortColumn(string column)
		{
			switch (column)
			{
				case "IP":				return SortColumn.AgentIp;								
				case "Version":			return SortColumn.AgentVersion;
				case "LastRequest":		return SortColumn.LastRequest;
				default:
					// A column with no mapping, such as Build, fails the whole grid request rather
					// than falling back to a default sort.
					throw new ArgumentOutOfRangeException();
			}
		}

		#endregion
	}
}
