// Stand-in for Telerik.Web.Mvc (Telerik's MVC extensions, which no package registry serves here):
// the server side of its AJAX grid only. A grid asks its data action for one page with the request
// values page, size and orderBy ("Member-asc~Other-desc"); GridCommand is bound from them.
// GridActionAttribute answers an AJAX request with the action's GridModel as the grid's JSON
// {data, total}; rendered as a child action or a plain request, the action's view shows it. Without
// custom binding the attribute sorts and pages the data itself and counts the total.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Web.Mvc;

namespace Telerik.Web.Mvc
{
    [ModelBinder(typeof(GridCommandBinder))]
    public class GridCommand
    {
        public GridCommand()
        {
            Page = 1;
            PageSize = 10;
            SortDescriptors = new List<SortDescriptor>();
        }

        public int Page { get; set; }
        public int PageSize { get; set; }
        public IList<SortDescriptor> SortDescriptors { get; private set; }

        /// <summary>The command of the current grid request: page 1 and 10 rows unless asked otherwise.</summary>
        public static GridCommand From(IValueProvider values)
        {
            var command = new GridCommand();
            int number;
            if (int.TryParse(Value(values, "page"), out number) && number > 0)
            {
                command.Page = number;
            }
            if (int.TryParse(Value(values, "size"), out number) && number > 0)
            {
                command.PageSize = number;
            }
            foreach (string sort in (Value(values, "orderBy") ?? string.Empty).Split(new[] { '~' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] parts = sort.Split('-');
                command.SortDescriptors.Add(new SortDescriptor
                {
                    Member = parts[0],
                    SortDirection = parts.Length > 1 && parts[1] == "desc" ? ListSortDirection.Descending : ListSortDirection.Ascending
                });
            }
            return command;
        }

        private static string Value(IValueProvider values, string key)
        {
            var result = values.GetValue(key);
            return result == null ? null : result.AttemptedValue;
        }
    }

    public class SortDescriptor
    {
        public string Member { get; set; }
        public ListSortDirection SortDirection { get; set; }
    }

    public class GridModel
    {
        public IEnumerable Data { get; set; }
        public int Total { get; set; }
    }

    public class GridCommandBinder : IModelBinder
    {
        public object BindModel(ControllerContext controllerContext, ModelBindingContext bindingContext)
        {
            return GridCommand.From(bindingContext.ValueProvider);
        }
    }

    public class GridActionAttribute : ActionFilterAttribute
    {
        /// <summary>True when the action itself pages and sorts and sets the total.</summary>
        public bool EnableCustomBinding { get; set; }

        public override void OnActionExecuted(ActionExecutedContext filterContext)
        {
            var view = filterContext.Result as ViewResultBase;
            var model = view == null ? null : view.ViewData.Model as GridModel;
            if (model == null || model.Data == null)
            {
                return;
            }
            if (!EnableCustomBinding)
            {
                var command = GridCommand.From(filterContext.Controller.ValueProvider);
                var rows = model.Data.Cast<object>().ToList();
                IOrderedEnumerable<object> sorted = null;
                foreach (var sort in command.SortDescriptors)
                {
                    Func<object, object> key = row => row.GetType().GetProperty(sort.Member).GetValue(row, null);
                    bool descending = sort.SortDirection == ListSortDirection.Descending;
                    sorted = sorted == null
                        ? (descending ? rows.OrderByDescending(key) : rows.OrderBy(key))
                        : (descending ? sorted.ThenByDescending(key) : sorted.ThenBy(key));
                }
                model.Total = rows.Count;
                model.Data = (sorted ?? (IEnumerable<object>)rows).Skip((command.Page - 1) * command.PageSize).Take(command.PageSize).ToList();
            }
            if (!filterContext.IsChildAction && filterContext.HttpContext.Request.IsAjaxRequest())
            {
                filterContext.Result = new JsonResult
                {
                    Data = new { data = model.Data, total = model.Total },
                    JsonRequestBehavior = JsonRequestBehavior.AllowGet
                };
            }
        }
    }
}
