/*
 * Answers remote validation requests from the Manage area's settings panels, replying to each with
 * a bare JSON boolean. Each action reads one form field through its Bind prefix. Most actions
 * fetch a list of existing names from helpers on the base controller, and reply true when the
 * submitted value exactly matches one of them. WebCategoryValidator instead hands the whole
 * decision to IsValidWebCategory. Every reply uses AllowGet, so the check can be sent as a GET
 * with a query string.
 */
using LANDETRO.WebMonitor.UI.Infrastructure;
using ControllerBase = LANDETRO.WebMonitor.UI.Infrastructure.ControllerBase;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
namespace LANDETRO.WebMonitor.UI.Areas.Manage.Controllers
{
	[ViewSettingsAuthorize]
	public class RemoteValidationController : LANDETRO.WebMonitor.UI.Infrastructure.ControllerBase
	{
		/// <summary>
		/// The Bind prefix makes the binder look for the field named
		/// "WebsitesPanel.WebCategoryToAdd", the name a nested panel model gives its input, instead
		/// of a plain WebCategoryToAdd key.
		/// </summary>
		public System.Web.Mvc.JsonResult WebCategoryValidator([System.Web.Mvc.BindAttribute(Prefix = "WebsitesPanel.WebCategoryToAdd")] System.String WebCategoryToAdd)
		{
			bool flag = IsValidWebCategory(WebCategoryToAdd);
			System.Web.Mvc.JsonResult result;
			if (flag)
			{
				result = base.Json(true, System.Web.Mvc.JsonRequestBehavior.AllowGet);
			}
			else
			{
				result = base.Json(false, System.Web.Mvc.JsonRequestBehavior.AllowGet);
			}
			return result;
		}
		/// <summary>
		/// One action serves two inputs, the add field and the exception field; whichever prefixed
		/// value the request carries is the one that binds.
		/// </summary>
		public System.Web.Mvc.JsonResult ApplicationValidator([System.Web.Mvc.BindAttribute(Prefix = "ApplicationsPanel.AppToAdd")] System.String AppToAdd, [System.Web.Mvc.BindAttribute(Prefix = "ExceptionsPanel.AppToExcept")] System.String AppToExcept)
		{
			System.Collections.Generic.IEnumerable<System.String> applications = GetApplications();
			// AppToAdd wins when both values are present. The ternary sits inside the lambda, so
			// it is evaluated again for each name. If both values are null, Equals(null) is false
			// for every entry and the reply is false. For example, with AppToAdd null and
			// AppToExcept "x", each application name is compared against "x".
			bool flag = System.Linq.Enumerable.Any<System.String>(applications, (System.String s) => s.Equals(((AppToAdd == null) ? AppToExcept : AppToAdd), System.StringComparison.InvariantCulture));
			System.Web.Mvc.JsonResult result;
			if (flag)
			{
				result = base.Json(true, System.Web.Mvc.JsonRequestBehavior.AllowGet);
			}
			else
			{
				result = base.Json(false, System.Web.Mvc.JsonRequestBehavior.AllowGet);
			}
			return result;
		}
		public System.Web.Mvc.JsonResult ApplicationCategoryValidator([System.Web.Mvc.BindAttribute(Prefix = "ApplicationsPanel.AppCatToAdd")] System.String AppCatToAdd)
		{
			System.Collections.Generic.IEnumerable<System.String> applicationsCategory = GetApplicationsCategory();
			// An InvariantCulture comparison is case-sensitive, so "Games" and "games" count as
			// different categories.
			bool flag = System.Linq.Enumerable.Any<System.String>(applicationsCategory, (System.String s) => s.Equals(AppCatToAdd, System.StringComparison.InvariantCulture));
			System.Web.Mvc.JsonResult result;
			if (flag)
			{
				result = base.Json(true, System.Web.Mvc.JsonRequestBehavior.AllowGet);
			}
			else
			{
				result = base.Json(false, System.Web.Mvc.JsonRequestBehavior.AllowGet);
			}
			return result;
		}
		public System.Web.Mvc.JsonResult FileTypeValidator([System.Web.Mvc.BindAttribute(Prefix = "FileTypesPanel.FileTypeToAdd")] System.String FileTypeToAdd)
		{
			System.Collections.Generic.IEnumerable<System.String> fileTypes = GetFileTypes();
			bool flag = System.Linq.Enumerable.Any<System.String>(fileTypes, (System.String s) => s.Equals(FileTypeToAdd, System.StringComparison.InvariantCulture));
			System.Web.Mvc.JsonResult result;
			if (flag)
			{
				result = base.Json(true, System.Web.Mvc.JsonRequestBehavior.AllowGet);
			}
			else
			{
				result = base.Json(false, System.Web.Mvc.JsonRequestBehavior.AllowGet);
			}
			return result;
		}
		/// <summary>
		/// A duration of 0 stops a cached reply from being reused, so every request re-reads the
		/// current custom file types.
		/// </summary>
		[System.Web.Mvc.OutputCache(Duration = 0, VaryByParam = "*")]
		public System.Web.Mvc.JsonResult CustomFileTypeValidator([System.Web.Mvc.BindAttribute(Prefix = "FileTypesPanel.CustomFileTypeToAdd")] System.String CustomFileTypeToAdd)
		{
			// Only each custom type's MimeTypeReported value takes part in the match; its other
			// fields are ignored.
			System.Collections.Generic.IEnumerable<System.String> customTypes = System.Linq.Enumerable.Select<LANDETRO.WebMonitor.UI.Services.Models.CustomFileType, System.String>(FileTypeSettingsService.GetCustomFileTypes(), (LANDETRO.WebMonitor.UI.Services.Models.CustomFileType cft) => cft.MimeTypeReported);
			bool flag = System.Linq.Enumerable.Any<System.String>(customTypes, (System.String s) => s.Equals(CustomFileTypeToAdd, System.StringComparison.InvariantCulture));
			System.Web.Mvc.JsonResult result;
			if (flag)
			{
				result = base.Json(true, System.Web.Mvc.JsonRequestBehavior.AllowGet);
			}
			else
			{
				result = base.Json(false, System.Web.Mvc.JsonRequestBehavior.AllowGet);
			}
			return result;
		}
		public System.Web.Mvc.JsonResult FileTypeCategoryValidator([System.Web.Mvc.BindAttribute(Prefix = "FileTypesPanel.CategoryToAdd")] System.String CategoryToAdd)
		{
			// This uses the same exact, case-sensitive match as the other list checks, so an empty
			// category list always yields false.
			System.Collections.Generic.IEnumerable<System.String> fileTypeCategories = GetFileTypeCategories();
			bool flag = System.Linq.Enumerable.Any<System.String>(fileTypeCategories, (System.String s) => s.Equals(CategoryToAdd, System.StringComparison.InvariantCulture));
			System.Web.Mvc.JsonResult result;
			if (flag)
			{
				result = base.Json(true, System.Web.Mvc.JsonRequestBehavior.AllowGet);
			}
			else
			{
				result = base.Json(false, System.Web.Mvc.JsonRequestBehavior.AllowGet);
			}
			return result;
		}
	}
}
