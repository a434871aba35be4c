/*
 * Pairs a view name with the model object to render in it.
 */
using System.Web;

namespace LANDETRO.WebMonitor.UI.Infrastructure
{
    public struct ExceptionViewInformation
    {
        public string ViewName { get; set; }
        public object ViewModel { get; set; }
    }
}
