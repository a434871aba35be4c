/*
 * Holds when a report runs: a one-off date and time, or a daily, weekly or monthly repetition,
 * each with its own interval, time of day, end flag and end date.
 */
using System;
using System.ComponentModel.DataAnnotations;
using LANDETRO.WebMonitor.UI.Infrastructure;

namespace LANDETRO.WebMonitor.UI.Areas.Reports.Models
{
    public class ReportSchedule
    {
        /// <summary>
        /// ScheduleEnabled and ScheduleType sit beside the settings for every kind of schedule,
        /// which are all kept together in one object.
        /// </summary>
        public bool ScheduleEnabled { get; set; }
        public ReportScheduleType ScheduleType { get; set; }

        /// <summary>
        /// As a non-nullable DateTime, an unset run time stays DateTime.MinValue.
        /// </summary>
        [Display(Name = "Date and Time")]
        public DateTime RunOnceDateTime { get; set; }
        
        /// <summary>
        /// Every N days, with N given bounds 1 and 365 and marked required.
        /// </summary>
        [WebMonitorRange(1,365)]
        [WebMonitorRequired]
        [Display(Name = "Days")]
        public int RunDailyInterval { get; set; }
        
        [Display(Name = "Time")]
        public DateTime RunDailyHour { get; set; }

        public bool RunDailyEnds { get; set; }
        
        /// <summary>
        /// Each end date is marked FutureDate; the RunDailyEnds flag beside it is a separate plain
        /// bool.
        /// </summary>
        [Display(Name = "Date")]
        [FutureDate]
        public DateTime RunDailyEndsDate { get; set; }
        
        /// <summary>
        /// Every N weeks, with bounds 1 and 30.
        /// </summary>
        [Display(Name = "Weeks")]
        [WebMonitorRange(1,30)]
        [WebMonitorRequired]
        public int RunWeeklyInterval { get; set; }

        /// <summary>
        /// Seven weekday flags, one per day, are stored as separate bools rather than as a set.
        /// </summary>
        public bool RunWeeklyRepeatMonday { get; set; }
        public bool RunWeeklyRepeatTuesday { get; set; }
        public bool RunWeeklyRepeatWednesday { get; set; }
        public bool RunWeeklyRepeatThursday { get; set; }
        public bool RunWeeklyRepeatFriday { get; set; }
        public bool RunWeeklyRepeatSaturday { get; set; }
        public bool RunWeeklyRepeatSunday { get; set; }

        [Display(Name = "Time")]
        public DateTime RunWeeklyRepeatTime { get; set; }
        
        public bool RunWeeklyRepeatEnds { get; set; }
        
        [Display(Name = "Date")]
        [FutureDate]
        public DateTime RunWeeklyEndsDate { get; set; }
        
        /// <summary>
        /// Shown as "Day of month", with bounds 1 and 31.
        /// </summary>
        [WebMonitorRange(1,31)]
        [Display(Name = "Day of month")]
        [WebMonitorRequired]
        public int RunMonthlyInterval { get; set; }
        
        /// <summary>
        /// Twelve month flags, one per month, as separate bools.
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

        [Display(Name = "Time")]
        public DateTime RunMonthlyRepeatTime { get; set; }
        
        /// <summary>
        /// The monthly schedule ends the same way as the daily and weekly ones: a flag plus a
        /// FutureDate-marked date.
        /// </summary>
        public bool RunMonthlyRepeatEnds { get; set; }
        
        [Display(Name = "Date")]
        [FutureDate]
        public DateTime RunMonthlyEndsDate { get; set; }
    }
}
