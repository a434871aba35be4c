using System.Collections.Generic;

namespace LANDETRO.WebMonitor.UI.Services.Models
{
    /// <summary>
    /// Which notifications to list or count: search text in the message, types, period; the page
    /// and order apply to listing only.
    /// </summary>
    public class NotificationCenterFilter
    {
        public string Name { get; set; }
        public IEnumerable<NotificationType> Types { get; set; }
        public DateRange DateRange { get; set; }
        public PageInfo PageInfo { get; set; }
        public SortColumn SortColumn { get; set; }
        public SortOrder SortOrder { get; set; }
    }
}
