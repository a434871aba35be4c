namespace LANDETRO.WebMonitor.UI.Helpers
{
   using System;
   using System.Globalization;
   using System.Web;

   using LANDETRO.WebMonitor.UI.Infrastructure;
   using LANDETRO.WebMonitor.UI.Models;

   /// <summary>
   /// Helps in managing DateTime values.
   /// </summary>
   public static class DateTimeHelper
   {
      /// <summary>
      /// Populate session with new value of the date range.
      /// </summary>
      /// <param name="context">Current http context to use.</param>
      /// <param name="jsDateRange">New value from the client script.</param>
      public static void SetDateRange(this HttpContextBase context, JSDateRange jsDateRange)
      {
         if (jsDateRange != null && !string.IsNullOrEmpty(jsDateRange.DateRangeType))
         {
            // Enum.Parse is case-sensitive here and throws for unknown names; a null or empty type
            // leaves the session unchanged.
            var dateRange = new DateRange
                               {
                                  DateRangeType = (DateRangeType)Enum.Parse(typeof(DateRangeType), jsDateRange.DateRangeType),
                                  StartDate = ConvertDate(jsDateRange.StartDate),
                                  EndDate = ConvertDate(jsDateRange.EndDate).AddHours(24).AddMilliseconds(-1)
                               };
            context.Session["DateRange"] = dateRange;
         }
      }

      /// <summary>
      /// Gets the date range from the global context.
      /// </summary>
      /// <param name="context">Current http context.</param>
      /// <returns>Current DateRange.</returns>
      public static DateRange GetDateRange(this HttpContextBase context)
      {
         if (context.Session["DateRange"] == null)
         {
            var range = new DateRange
                           {
                              DateRangeType = DateRangeType.ThisWeek,
                              StartDate = DateTime.Now.Date.AddDays(-(int)DateTime.Now.DayOfWeek),
                              EndDate = DateTime.Now.Date.AddHours(24).AddMilliseconds(-1)
                           };

            context.Session["DateRange"] = range;
         }

         // Session values created elsewhere that are not a DateRange come back as null.
         return context.Session["DateRange"] as DateRange;
      }

      /// <summary>
      /// Gets the date range for client-side.
      /// </summary>
      /// <param name="context">Current http context to use.</param>
      /// <returns>Date range.</returns>
      public static JSDateRange GetJSDateRange(HttpContextBase context)
      {
         var dateRange = GetDateRange(context);

         return new JSDateRange
                   {
                      DateRangeType = dateRange.DateRangeType.ToString(),
                      StartDate = ConvertDate(dateRange.StartDate),
                      EndDate = ConvertDate(dateRange.EndDate),
                      StartDateValue = dateRange.StartDate,
                      EndDateValue = dateRange.EndDate
                   };
      }

      /// <summary>
      /// Converts DateTime object to simple date string.
      /// </summary>
      /// <param name="dateTime">DateTime object to convert.</param>
      /// <returns>Converted string.</returns>
      public static string ConvertDate(this DateTime dateTime)
      {
         // Output is month/day/year with zero padding, which is the format the private parser
         // below reads back.
         return string.Format("{0:00}/{1:00}/{2}", dateTime.Month, dateTime.Day, dateTime.Year);
      }

      /// <summary>
      /// Gets the dates of the insight chart's point that starts at the given time: its day
      /// (Hourly, Daily), its seven days (Weekly) or its month (Monthly).
      /// </summary>
      /// <param name="timePoint">Start of the point.</param>
      /// <param name="timeScale">Time scale of the chart.</param>
      /// <returns>Date range.</returns>
      public static JSDateRange ConvertToJSDateRange(DateTime timePoint, InsightTimeScale timeScale)
      {
         var end = timeScale == InsightTimeScale.Weekly ? timePoint.AddDays(6) : timeScale == InsightTimeScale.Monthly ? timePoint.AddMonths(1).AddDays(-1) : timePoint;
         return ToJSDateRange(timePoint.Date, end.Date);
      }

      /// <summary>
      /// Gets the dates from one hour, day, week or month back to today: the period of the
      /// insights' figures and top lists.
      /// </summary>
      /// <param name="timeScale">Time scale of the insights page.</param>
      /// <returns>Date range.</returns>
      public static JSDateRange GetJSDateRangeByPreviousPeriod(InsightTimeScale timeScale)
      {
         var now = DateTime.Now;
         var start = timeScale == InsightTimeScale.Hourly ? now.AddHours(-1) : timeScale == InsightTimeScale.Daily ? now.AddDays(-1) : timeScale == InsightTimeScale.Weekly ? now.AddDays(-7) : now.AddMonths(-1);
         return ToJSDateRange(start.Date, now.Date);
      }

      /// <summary>
      /// A custom date range of the given days.
      /// </summary>
      private static JSDateRange ToJSDateRange(DateTime startDate, DateTime endDate)
      {
         return new JSDateRange
                   {
                      DateRangeType = DateRangeType.Custom.ToString(),
                      StartDate = ConvertDate(startDate),
                      EndDate = ConvertDate(endDate),
                      StartDateValue = startDate,
                      EndDateValue = endDate
                   };
      }

      /// <summary>
      /// Converts string to DateTime object.
      /// </summary>
      /// <param name="dateTimeString">Date string in month/day/year format.</param>
      /// <returns>Converted date.</returns>
      private static DateTime ConvertDate(string dateTimeString)
      {
         DateTime date = DateTime.Now.Date;

         try
         {
            var split = dateTimeString.Split('/');
            // The order is month/day/year, unlike ConvertSubscriptionInfoToDate, which reads
            // day/month/year.
            date = new DateTime(Convert.ToInt32(split[2]), Convert.ToInt32(split[0]), Convert.ToInt32(split[1]));
         }
         catch (Exception ex)
         {
            // Every parse failure is wrapped, so callers see only WebMonitorException.
            throw new WebMonitorException(ex);
         }

         return date;
      }

      /// <summary>
      /// Converts a date (and time) chosen on the client, such as "12/31/2026 18:00" or
      /// "2026-12-31T18:00", to DateTime.
      /// </summary>
      /// <param name="dateTimeString">Date string in month/day/year or ISO 8601 format.</param>
      /// <returns>Converted date.</returns>
      public static DateTime ParseDate(string dateTimeString)
      {
         return DateTime.Parse(dateTimeString, CultureInfo.InvariantCulture);
      }
   }
}
