/*
 * Holds every schedule setting a report can have at once: a one-time date, plus daily, weekly and
 * monthly repeat groups, each with an interval, a time and an optional end. ScheduleType picks
 * which of these groups describes the schedule.
 */
using System;

namespace LANDETRO.WebMonitor.UI.Services.Models
{
    /// <summary>
    /// Service-side counterpart of Areas.Reports.Models.ReportSchedule, mapped by AutoMapper (see MvcApplication.InitMapper).
    /// </summary>
    public class ReportSchedule
    {
        /// <summary>
        /// ScheduleEnabled is a switch separate from ScheduleType, so a schedule can be turned off
        /// and still keep its settings.
        /// </summary>
        public bool ScheduleEnabled { get; set; }
        public DateTime RunOnceDateTime { get; set; }
        public int RunDailyInterval { get; set; }
        public DateTime RunDailyHour { get; set; }
        /// <summary>
        /// Each Ends flag pairs with the EndsDate of its own group, and the date is held even when
        /// the flag is false.
        /// </summary>
        public bool RunDailyEnds { get; set; }
        public DateTime RunDailyEndsDate { get; set; }
        public int RunWeeklyInterval { get; set; }
        /// <summary>
        /// The weekly group keeps one flag per weekday, so any set of days can be chosen, from none
        /// to all seven.
        /// </summary>
        public bool RunWeeklyRepeatMonday { get; set; }
        public bool RunWeeklyRepeatTuesday { get; set; }
        public bool RunWeeklyRepeatWednesday { get; set; }
        public bool RunWeeklyRepeatThursday { get; set; }
        public bool RunWeeklyRepeatFriday { get; set; }
        public bool RunWeeklyRepeatSaturday { get; set; }
        public bool RunWeeklyRepeatSunday { get; set; }
        public DateTime RunWeeklyRepeatTime { get; set; }
        public bool RunWeeklyRepeatEnds { get; set; }
        public DateTime RunWeeklyEndsDate { get; set; }
        public int RunMonthlyInterval { get; set; }
        /// <summary>
        /// The monthly group works the same way, with twelve flags, one for each month of the year.
        /// </summary>
        public bool RunMonthlyRepeatJanuary { get; set; }
        public bool RunMonthlyRepeatFebruary { get; set; }
        public bool RunMonthlyRepeatMarch { get; set; }
        public bool RunMonthlyRepeatApril { get; set; }
        public bool RunMonthlyRepeatMay { get; set; }
        public bool RunMonthlyRepeatJune { get; set; }
        public bool RunMonthlyRepeatJuly { get; set; }
        public bool RunMonthlyRepeatAugust { get; set; }
        public bool RunMonthlyRepeatSeptember { get; set; }
        public bool RunMonthlyRepeatOctober { get; set; }
        public bool RunMonthlyRepeatNovember { get; set; }
        public bool RunMonthlyRepeatDecember { get; set; }
        public DateTime RunMonthlyRepeatTime { get; set; }
        public bool RunMonthlyRepeatEnds { get; set; }
        public DateTime RunMonthlyEndsDate { get; set; }
        public ReportScheduleType ScheduleType { get; set; }
    }
}
