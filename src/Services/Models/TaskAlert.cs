using System;

namespace LANDETRO.WebMonitor.UI.Services.Models
{
    /// <summary>
    /// Service-side counterpart of Areas.Dashboard.Models.TaskItem, mapped by AutoMapper (see MvcApplication.InitMapper).
    /// </summary>
    public class TaskAlert
    {
        public string Id { get; set; }
        public int Priority { get; set; }
        public string Name { get; set; }
        public string Message { get; set; }
        public string Url { get; set; }
    }
}
