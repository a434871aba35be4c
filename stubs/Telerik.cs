// Stand-in for the grid binding of Telerik.Web.Mvc (not served by NuGet here): GridAction fills
// an action's GridCommand parameter from the grid's request values (page, size, orderBy as
// "Member-asc~Member-desc") and, on an AJAX request, turns a view result whose model is a
// GridModel into the grid's JSON {data, total}. Only custom binding is done: the action pages and
// sorts its data itself.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Web.Mvc;

namespace Telerik.Web.Mvc
{
    /// <summary>One column of the grid's order.</summary>
    public class SortDescriptor
    {
        public string Member { get; set; }
        public ListSortDirection SortDirection { get; set; }
    }

    /// <summary>The page, page size and order the grid asks for.</summary>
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
    }

    /// <summary>One page of rows and the number of rows in all pages.</summary>
    public class GridModel
    {
        public IEnumerable Data { get; set; }
        public int Total { get; set; }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class GridActionAttribute : ActionFilterAttribute
    {
        public bool EnableCustomBinding { get; set; }

        public override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            foreach (var parameter in filterContext.ActionDescriptor.GetParameters().Where(p => p.ParameterType == typeof(GridCommand)))
            {
                var values = filterContext.Controller.ValueProvider;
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
                foreach (var order in (Value(values, "orderBy") ?? string.Empty).Split(new[] { '~' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    var parts = order.Split('-');
                    command.SortDescriptors.Add(new SortDescriptor
                    {
                        Member = parts[0],
                        SortDirection = parts.Length > 1 && parts[1] == "desc" ? ListSortDirection.Descending : ListSortDirection.Ascending
                    });
                }
                filterContext.ActionParameters[parameter.ParameterName] = command;
            }
        }

        public override void OnActionExecuted(ActionExecutedContext filterContext)
        {
            var view = filterContext.Result as ViewResultBase;
            var model = view == null ? null : view.ViewData.Model as GridModel;
            if (model != null && filterContext.HttpContext.Request.IsAjaxRequest())
            {
                filterContext.Result = new JsonResult
                {
                    Data = new { data = model.Data, total = model.Total },
                    JsonRequestBehavior = JsonRequestBehavior.AllowGet
                };
            }
        }

        private static string Value(IValueProvider values, string key)
        {
            var result = values.GetValue(key);
            return result == null ? null : result.AttemptedValue;
        }
    }
}
