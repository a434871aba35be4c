/*
 * Backs the quarantine dashboard, which lists quarantined web requests and per-name statistics and
 * lets the user delete or approve them. Index and the two grid-shell actions save the posted
 * filter data, date range and chosen page size into request and session state. The Telerik Ajax
 * grid actions then read the date range back through DateTimeHelper. They build a services Filter
 * from the posted QuarantineData plus the grid's paging and sorting, and ask QuarantineService for
 * one page of rows and a separate total count. The two POST actions delete or approve either the
 * chosen items or all items, with an optional expiry parsed from a slash-separated string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using LANDETRO.WebMonitor.UI.Areas.Dashboard.Models;
using LANDETRO.WebMonitor.UI.Helpers;
using LANDETRO.WebMonitor.UI.Infrastructure;
using LANDETRO.WebMonitor.UI.Models;
using LANDETRO.WebMonitor.UI.Services;
using LANDETRO.WebMonitor.UI.Services.Models;
using Telerik.Web.Mvc;
using ControllerBase = LANDETRO.WebMonitor.UI.Infrastructure.ControllerBase;
using PolicyType = LANDETRO.WebMonitor.UI.Areas.Dashboard.Models.PolicyType;
using Filter = LANDETRO.WebMonitor.UI.Services.Models.Filter;
using DateRange = LANDETRO.WebMonitor.UI.Services.Models.DateRange;
using PageType = LANDETRO.WebMonitor.UI.Models.PageType;

namespace LANDETRO.WebMonitor.UI.Areas.Dashboard.Controllers
{
	/// <summary>
	/// Both authorization filters apply to every action in the controller, so a request must pass
	/// both checks.
	/// </summary>
	[ViewQuarantineAuthorize]
	[ViewDashboardAuthorize]
	public class QuarantineController : ControllerBase
	{
		#region Actions

		public ActionResult Index(JSDateRange jsDateRange, QuarantineData data)
		{
			DateTimeHelper.SetDateRange(HttpContext, jsDateRange);
			// The last argument is true only when the request carried a date range type.
			PageDataHelper.UpdatePageData(HttpContext, data, PageType.Quarantine, jsDateRange.DateRangeType != null);
			// Marking the response no-store keeps browsers from reusing a cached page after the
			// filters change.
			Response.Cache.SetNoStore();

			return View(data);
		}

		public ActionResult QuarantineItemsGrid(QuarantineData data, int? pageSize)
		{
			PageDataHelper.UpdatePageData(HttpContext, data, PageType.Quarantine);
			// The page size is kept under its own session key, separate from the "PageSize" key
			// used by the statistics grid.
			if (pageSize != null)
				Session["QuarantineItemsGridPageSize"] = pageSize.Value;
			// Passes the configured temporary whitelist hours to the view.
			ViewBag.ValidFor = GeneralSettingsService.GetTemporaryWhitelistHours();
			Response.Cache.SetNoStore();

			return PartialView(data);
		}
		
		public ActionResult QuarantineStatisticsGrid(QuarantineData data, int? pageSize)
		{
			PageDataHelper.UpdatePageData(HttpContext, data, PageType.Quarantine);
			if (pageSize != null)
				Session["PageSize"] = pageSize.Value;
			Response.Cache.SetNoStore();

			return PartialView(data);
		}

		[GridAction(EnableCustomBinding = true)]
		public ActionResult GetQuarantineItems(GridCommand command, QuarantineData data)
		{
			DateRange dateRange = DateTimeHelper.GetDateRange(HttpContext).ToServicesDateRange();
			var pageInfo = new PageInfo
			               	{
			               		Page = command.Page,
			               		PageSize = command.PageSize
			               	};

			// Without a sort descriptor the grid shows newest items first. When descriptors exist,
			// only the first one is used.
			var sortColumn = SortColumn.Date;
			var sortOrder = SortOrder.Descending;
			if (command.SortDescriptors.Any())
			{
				// A member name that GetQuarantineItemsSortColumn does not know throws
				// ArgumentOutOfRangeException.
				sortColumn = GetQuarantineItemsSortColumn(command.SortDescriptors[0].Member);
				sortOrder = SortingHelper.GetSortOrder(command.SortDescriptors[0].SortDirection);
			}

			// The filter fields come from the posted data first. Date range, paging and sort are
			// then set on top of them.
			var filter = ConvertQuarantineFilter(data);
			filter.DateRange = dateRange;
			filter.PageInfo = pageInfo;
			filter.SortColumn = sortColumn;
			filter.SortOrder = sortOrder;

			var items = QuarantineService.GetQuarantineItems(filter);

			var lines = items.Select(u => new QuarantineGridLine
			{
				Id = u.Id,
				Ip = u.IP,
				User = u.UserName,
				Url = u.Url,
				PolicyType = u.PolicyType.ToString(),
				Date = u.InsertionDate.ToString()
			});

			var grid = new GridModel 
			{
				Data = lines,
				Total = QuarantineService.GetQuarantineItemsCount(filter)
			};
			
			return PartialView(grid);
		}

		[GridAction(EnableCustomBinding = true)]
		public ActionResult GetQuarantineStatistics(GridCommand command, QuarantineData data)
		{
			DateRange dateRange = DateTimeHelper.GetDateRange(HttpContext).ToServicesDateRange();
			var pageInfo = new PageInfo
			{
				Page = command.Page,
				PageSize = command.PageSize
			};

			var sortColumn = SortColumn.QuarantineStatsQuarantined;
			var sortOrder = SortOrder.Descending;
			if (command.SortDescriptors.Any())
			{
				sortColumn = GetQuarantineStatisticsSortColumn(command.SortDescriptors[0].Member);
				sortOrder = SortingHelper.GetSortOrder(command.SortDescriptors[0].SortDirection);
			}

			var filter = ConvertQuarantineFilter(data);
			filter.DateRange = dateRange;
			filter.PageInfo = pageInfo;
			filter.SortColumn = sortColumn;
			filter.SortOrder = sortOrder;

			var items = QuarantineService.GetQuarantineStatistics(filter);
			// Gives a running 1-based row number across pages. For example, PageSize 10 and Page 3
			// give 10*2+1 = 21, so the rows are numbered 21 to 30. This Id is a row number, not a
			// stored key.
			int startIndex = command.PageSize * (command.Page - 1) + 1;
			var lines = items.Select((u, i) => new QuarantineGridLine
			                                     	{
														Id = startIndex + i,
			                                     		Name = u.Name,
			                                     		Quarantined = u.Quarantined,
			                                     		Security = u.Security,
			                                     		Filter = u.Filter,
			                                     		Download = u.Download
			                                     	});
			var grid = new GridModel
			           	{
			           		Data = lines,
			           		Total = QuarantineService.GetQuarantineStatisticsCount(filter)
			           	};

			return PartialView(grid);
		}

		[HttpPost, ValidateAntiForgeryToken]
		public void ProcessQuarantineItems(IEnumerable<int> ids, bool deleteItems, string validUntil)
		{
			// When deleteItems is true, validUntil is ignored.
			if (deleteItems)
			{
				QuarantineService.DeleteQuarantineItems(ids);
			}
			else
			{
				// A validUntil that cannot be parsed reaches the service as null.
				QuarantineService.ApproveQuarantineItems(ids, GetDateTimeFromString(validUntil));
			}
		}

		[HttpPost, ValidateAntiForgeryToken]
		public void ProcessAllQuarantineItems(bool deleteItems, string validUntil)
		{
			if (deleteItems)
			{
				QuarantineService.DeleteAllQuarantineItems();
			}
			else
			{
				QuarantineService.ApproveAllQuarantineItems(GetDateTimeFromString(validUntil));
			}
		}

		/// <summary>
		/// Expects month/day/year/hour/minute, in the order d[0] month, d[1] day, d[2] year, d[3]
		/// hour, d[4] minute, with seconds fixed at zero. Parts after the fifth are ignored. A null
		/// string, fewer than five parts, non-numeric parts or out-of-range values all end in the
		/// catch and return null.
		/// </summary>
		private DateTime? GetDateTimeFromString(string date)
		{
			try
			{
				var d = date.Split(new char[] {'/'});
				return new DateTime(int.Parse(d[2]), int.Parse(d[0]), int.Parse(d[1]), int.Parse(d[3]), int.Parse(d[4]), 0);
			}
			catch (Exception)
			{
				return null;
			}
		}
		
		#endregion

		#region Misc

		private Filter ConvertQuarantineFilter(QuarantineData data)
		{
            Filter filter = new Filter()
            {
                CategoryId = data.CategoryID,
				DomainId = data.DomainID,
				Name = data.SearchText,
				SiteId = data.SiteID,
				UserId = data.UserID,
				Username = data.UserName
            };

			// Only the Policies grid filters by policy. Any other grid type filters by domain.
			switch (data.GridType)
			{
				case GridType.Policies:
                    filter.Type = FilterType.Policy;
					break;
				default:
                    filter.Type = FilterType.Domain;
					break;
			}


			// A null PolicyType leaves PolicyTypeId unset. Each dashboard value maps to the
			// services value of the same name. A value not listed here also leaves it unset.
			if (data.PolicyType != null)
			{
				switch (data.PolicyType.Value)
				{
					case PolicyType.Download:
						filter.PolicyTypeId = (int)Services.Models.PolicyType.Download;
						break;
					case PolicyType.Filter:
						filter.PolicyTypeId = (int)Services.Models.PolicyType.Filter;
						break;
					case PolicyType.Security:
						filter.PolicyTypeId = (int)Services.Models.PolicyType.Security;
						break;
                }
			}

			return filter;
		}
		
		/// <summary>
		/// The strings must match the member names the Telerik grid sends for its columns. Any
		/// other name throws ArgumentOutOfRangeException.
		/// </summary>
		private SortColumn GetQuarantineItemsSortColumn(string column)
        {
			switch (column)
			{
				case "Ip":				return SortColumn.QuarantineIp;
				case "Url":				return SortColumn.QuarantineUrl;
				case "PolicyType":		return SortColumn.QuarantinePolicyType;
				case "Date":			return SortColumn.Date;
                default: throw new ArgumentOutOfRangeException();
			}
		}

		/// <summary>
		/// Same contract as the items mapping, but for the statistics grid's columns.
		/// </summary>
		private SortColumn GetQuarantineStatisticsSortColumn(string column)
		{
			switch (column)
			{
				case "Name":			return SortColumn.QuarantineStatsName;
				case "Quarantined":		return SortColumn.QuarantineStatsQuarantined;
				case "Security":		return SortColumn.QuarantineStatsSecurity;
				case "Filter":			return SortColumn.QuarantineStatsFilter;
				case "Download":		return SortColumn.QuarantineStatsDownload;
				default: throw new ArgumentOutOfRangeException();
			}
		}

		/// <summary>
		/// Performs the reverse of the mapping in ConvertQuarantineFilter, turning a services
		/// policy type into the dashboard enum. Values other than the three listed throw
		/// ArgumentOutOfRangeException.
		/// </summary>
		private PolicyType ToPolicyType(Services.Models.PolicyType policyType)
		{
			switch (policyType)
			{
				case Services.Models.PolicyType.Filter:
					return PolicyType.Filter;
				case Services.Models.PolicyType.Security:
					return PolicyType.Security;
				case Services.Models.PolicyType.Download:
					return PolicyType.Download;
				default:
					throw new ArgumentOutOfRangeException();
			}
		}

		#endregion
	}
}
