/*
 * Holds the active time windows of a policy, each with start and end times and the weekdays it
 * covers.
 */
using System.Collections.Generic;
using System.Linq;

namespace LANDETRO.WebMonitor.UI.Areas.Manage.Models
{
    public class SchedulePanel : PanelBase, IPanel
    {
        public IList<ScheduleItem> ScheduleItems { get; set; }

        /// <summary>
        /// A null list counts as empty, same as one with no items.
        /// </summary>
        public bool IsEmpty()
        {
            return ScheduleItems == null || !ScheduleItems.Any();
        }
    }

    public class ScheduleItem
    {
        public System.DateTime StartTime { get; set; }

        public System.DateTime EndTime { get; set; }

        public IList<UI.Models.DayOfWeekAbbreviations> ActiveDays { get; set; }
    }
}
