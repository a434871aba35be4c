/*
 * Static helpers turn raw values from the service layer into short display text, or map enums
 * between the service, settings and UI model types in either direction. Byte counts, minute
 * counts, URLs and subscription text become readable strings or a date, using the localized
 * resource strings for unit names. Nothing here keeps state or needs a call order: each method
 * reads only its argument and the resources. Unknown enum values are handled in two ways: some
 * conversions fall back to a default value, others throw ArgumentOutOfRangeException.
 */
namespace LANDETRO.WebMonitor.UI.Helpers
{
   using System;
   using System.Collections.Generic;
   using System.Linq;
   using System.Text;

   using LANDETRO.WebMonitor.UI.Areas.Dashboard.Models;
   using LANDETRO.WebMonitor.UI.Models;
   using LANDETRO.WebMonitor.UI.Services.Models;
   using LANDETRO.WebMonitor.UI.Services.PolicySettings;
   using TimeScale = LANDETRO.WebMonitor.UI.Services.Models.TimeScale;

   /// <summary>
   /// Helper class for converting data to readable format.
   /// </summary>
   public static class Converter
   {
      /// <summary>
      /// Compute size to string.
      /// </summary>
      /// <param name="size">Size to convert.</param>
      /// <param name="noDecimals">No decimals if true.</param>
      /// <returns>Size as string.</returns>
      public static string ToSizeString(this long size, bool noDecimals = false)
      {
         // The result starts in bytes, and the thresholds below are 1024 to the fourth, third,
         // second and first power. They are tested from largest down, so the first match picks the
         // biggest unit the size reaches; negative sizes match none and stay in bytes.
         string res = Resources.Resources.Byte;
         // Held as a double so the divisions below keep their fraction, e.g. 1536 bytes becomes
         // 1.5 in the kilobyte unit.
         double sizeRes = size;

         if (sizeRes >= 1099511627776)
         {
            res = Resources.Resources.TerraByte;
            sizeRes = sizeRes / 1099511627776;
         }
         else if (sizeRes >= 1073741824)
         {
            res = Resources.Resources.GigaByte;
            sizeRes = sizeRes / 1073741824;
         }
         else if (sizeRes >= 1048576)
         {
            res = Resources.Resources.MegaByte;
            sizeRes = sizeRes / 1048576;
         }
         else if (sizeRes >= 1024)
         {
            res = Resources.Resources.KiloByte;
            sizeRes = sizeRes / 1024;
         }

         // The default shows two decimals ("1.50"), while noDecimals rounds to a whole number, so
         // 1.75 shows as "2". string.Format uses the current culture here, so the decimal
         // separator follows it.
         string format = "{0:0.00} {1}";
         if (noDecimals) 
         {
            format = "{0:0} {1}";
         }

         return string.Format(format, sizeRes, res);
      }

      /// <summary>
      /// Convert minutes to string with 'H' and/or 'M'.
      /// </summary>
      /// <param name="time">Minutes to convert.</param>
      /// <returns>string with time.</returns>
      public static string ToSurfTimeString(this int time)
      {
         var hours = 0;
         var minutes = 0;

         var minutesResource = "{0} " + Resources.Resources.MinutesAbreviation;
         var hoursResource = "{1} " + Resources.Resources.HoursAbreviation;

         // Integer division drops the remainder, e.g. 125 gives 2 hours; values under 60,
         // including negatives, leave hours at 0.
         if (time >= 60)
         {
            hours = time / 60;
         }

         // The remainder keeps the sign of time, so a negative input such as -5 gives -5 minutes
         // and falls into the plural branch below.
         minutes = time % 60;

         if (minutes == 0)
         {
            minutesResource = string.Empty;
         }
         else if (minutes == 1)
         {
            minutesResource = "{0} " + Resources.Resources.MinuteAbreviation;
         }
         else
         {
            minutesResource = "{0} " + Resources.Resources.MinutesAbreviation;
         }

         // Each part is blanked when its count is zero, and the singular abbreviation is used for
         // exactly one. Hours and minutes are joined with no separator of their own, so any
         // spacing must come from the resource text.
         if (hours == 0)
         {
            hoursResource = string.Empty;
         }
         else if (hours == 1)
         {
            hoursResource = "{1} " + Resources.Resources.HourAbreviation;
         }
         else
         {
            hoursResource = "{1} " + Resources.Resources.HoursAbreviation;
         }

         // Without this, an input of 0 would blank both parts and return an empty string.
         if (minutes == 0 && hours == 0)
         {
            minutesResource = "0 " + Resources.Resources.MinutesAbreviation;
         }

         // The hours part uses placeholder {1} and the minutes part {0}, matching this argument
         // order (minutes, hours). Swapping either would print the wrong count in each part.
         return string.Format(hoursResource + minutesResource, minutes, hours);
      }

      /// <summary>
      /// Converts full url string into short one.
      /// </summary>
      /// <param name="toConvert">String to convert.</param>
      /// <returns>String shorten.</returns>
      public static string ToShortUrlString(string toConvert)
      {
         if (string.IsNullOrEmpty(toConvert))
         {
            return string.Empty;
         }

         // Strings of up to 27 characters come back unchanged. Longer ones keep their first 25
         // characters plus "...", so a 30-character URL becomes 28 characters.
         if (toConvert.Length > 27)
         {
            return string.Format(@"{0}...", toConvert.Substring(0, 25));
         }

         return toConvert;
      }

      /// <summary>
      /// Converts ActivityData type to service BlockedInfoType.
      /// </summary>
      /// <param name="data">Data values.</param>
      /// <returns>BlockedInfoType value.</returns>
      public static BlockedInfoType ToBlockedInfo(ActivityData data)
      {
         // Any ActivityType not listed in the switch keeps this initial value, the same result as
         // FilteredOnlyByPolicy.
         var result = BlockedInfoType.FilteredByChoice;

         switch (data.ActivityType)
         {
            case ActivityType.FilteredOnlyByPolicy:
               result = BlockedInfoType.FilteredByChoice;
               break;

            case ActivityType.FilteredOnlyByAction:
               result = BlockedInfoType.FilteredByPolicy;
               break;

            case ActivityType.FilteredOnlyByType:
               result = BlockedInfoType.FilteredByType;
               break;
         }

         return result;
      }

      /// <summary>
      /// Computes the policy description string.
      /// </summary>
      /// <param name="users">Entries to compute.</param>
      /// <returns>Policy description as string.</returns>
      public static string ComputeInternetPolicyDescription(this IEnumerable<UserEntity> users)
      {
         var description = new StringBuilder();
         // A null or empty list, or one whose first entry's Value is exactly "allusers" (an
         // ordinal, case-sensitive match), gets the fixed everyone text. Only the first entry is
         // checked, so "allusers" elsewhere in the list is treated as an ordinary value.
         if (users != null && users.Any() && !users.ElementAt(0).Value.Equals(@"allusers"))
         {
            var groups = users.Count(u => u.EntityType == UserEntityType.ADGroup);
            var usrs = users.Count(u => u.EntityType == UserEntityType.DomainUser);
            var ips = users.Count(u => u.EntityType == UserEntityType.IPAddressRange);
            // Only groups, domain users and IP ranges are counted; entries of any other type add
            // nothing to this total.
            int groupsUsrsIps = groups + usrs + ips;

            if (groupsUsrsIps < 5)
            {
               // Take(4) runs over all entries, not just the three counted types. So with 3 groups
               // and 2 entries of another type, the count is 3 and the first four values of any
               // type are listed.
               description.Append(string.Join("; ", users.Select(u => u.Value).Take(4)));
            }
            else
            {
               // With five or more counted entries, a summary is built per type: the formatted
               // plural text with the count for more than one, the singular text for exactly one,
               // and nothing for zero. For example, 3 users and 2 groups give the users text
               // formatted with 3, then the groups text formatted with 2, joined by ", ".
               var parts = new List<string>();

               if (usrs > 1)
               {
                  parts.Add(string.Format(Resources.Resources.PolicyDescriptionUsers, usrs));
               }
               else if (usrs > 0)
               {
                  parts.Add(Resources.Resources.PolicyDescriptionUser);
               }

               if (groups > 1)
               {
                  parts.Add(string.Format(Resources.Resources.PolicyDescriptionGroups, groups));
               }
               else if (groups > 0)
               {
                  parts.Add(Resources.Resources.PolicyDescriptionGroup);
               }

               if (ips > 1)
               {
                  parts.Add(string.Format(Resources.Resources.PolicyDescriptionIps, ips));
               }
               else if (ips > 0)
               {
                  parts.Add(Resources.Resources.PolicyDescriptionIp);
               }

               description.Append(string.Join(", ", parts));
            }
         }
         else
         {
            description.Append("Applies to everyone (cannot be removed)");
         }

         return description.ToString();
      }

      /// <summary>
      /// Converts the time scale from service enumeration type into WebMonitor UI Model one.
      /// </summary>
      /// <param name="timeScale">Time Scale value to convert.</param>
      /// <returns>Time Scale of UI type.</returns>
      public static Models.TimeScale ConvertTimeScale(this TimeScale timeScale)
      {
         // Service-to-UI direction: any value outside the four named scales maps to
         // Models.TimeScale.Default instead of throwing.
         switch (timeScale)
         {
            case TimeScale.Hour:
               return Models.TimeScale.Hour;

            case TimeScale.Day:
               return Models.TimeScale.Day;

            case TimeScale.Week:
               return Models.TimeScale.Week;

            case TimeScale.Month:
               return Models.TimeScale.Month;

            default:
               return Models.TimeScale.Default;
         }
      }

      /// <summary>
      /// Converts the time scale from WebMonitor UI Model enumeration type into service one.
      /// </summary>
      /// <param name="timeScale">Time Scale value to convert.</param>
      /// <returns>Time Scale of service type.</returns>
      public static TimeScale ConvertTimeScale(this Models.TimeScale timeScale)
      {
         // UI-to-service direction: Models.TimeScale.Default and any other unlisted value throw
         // ArgumentOutOfRangeException, so Default cannot round-trip back through this method.
         switch (timeScale)
         {
            case Models.TimeScale.Day:
               return TimeScale.Day;

            case Models.TimeScale.Hour:
               return TimeScale.Hour;

            case Models.TimeScale.Week:
               return TimeScale.Week;

            case Models.TimeScale.Month:
               return TimeScale.Month;

            default:
               throw new ArgumentOutOfRangeException();
         }
      }

      /// <summary>
      /// Converts AutoUpdateEntity to EngineType.
      /// </summary>
      /// <param name="type">AutoUpdateEntity to convert.</param>
      /// <returns>EngineType.</returns>
      /// <exception cref="ArgumentOutOfRangeException">Cannot convert.</exception>
      public static EngineType ToEngineType(AutoUpdateEntity type)
      {
         // One case per engine, mirroring ToAutoUpdateEntity. An AutoUpdateEntity value with no
         // case here throws ArgumentOutOfRangeException without a parameter name.
         switch (type)
         {
            case AutoUpdateEntity.BitDefender:
               return EngineType.BitDefender;

            case AutoUpdateEntity.Vipre:
               return EngineType.Vipre;

            case AutoUpdateEntity.Kaspersky:
               return EngineType.Kaspersky;

            case AutoUpdateEntity.WebGrade:
               return EngineType.WebGrade;

            case AutoUpdateEntity.AntiPhishing:
               return EngineType.AntiPhishing;

            case AutoUpdateEntity.ThreatTrack:
               return EngineType.ThreatTrack;

            case AutoUpdateEntity.IMBlocking:
               return EngineType.IMBlocking;

            case AutoUpdateEntity.StreamingBlocking:
               return EngineType.StreamingBlocking;

            case AutoUpdateEntity.ProductUpdates:
               return EngineType.ProductUpdates;

            case AutoUpdateEntity.ScriptDefenses:
               return EngineType.ScriptDefenses;

            default:
               throw new ArgumentOutOfRangeException();
         }
      }

      /// <summary>
      /// Converts EngineType to AutoUpdateEntity.
      /// </summary>
      /// <param name="engineType">EngineType to convert.</param>
      /// <returns>AutoUpdateEntity.</returns>
      /// <exception cref="ArgumentOutOfRangeException">Cannot convert.</exception>
      public static AutoUpdateEntity ToAutoUpdateEntity(EngineType engineType)
      {
         // The reverse of ToEngineType, one case per engine. Both switches must gain a case
         // together, or the value added to only one of them will throw in the other.
         switch (engineType)
         {
            case EngineType.BitDefender:
               return AutoUpdateEntity.BitDefender;

            case EngineType.Vipre:
               return AutoUpdateEntity.Vipre;

            case EngineType.Kaspersky:
               return AutoUpdateEntity.Kaspersky;

            case EngineType.WebGrade:
               return AutoUpdateEntity.WebGrade;

            case EngineType.AntiPhishing:
               return AutoUpdateEntity.AntiPhishing;

            case EngineType.ThreatTrack:
               return AutoUpdateEntity.ThreatTrack;

            case EngineType.IMBlocking:
               return AutoUpdateEntity.IMBlocking;

            case EngineType.StreamingBlocking:
               return AutoUpdateEntity.StreamingBlocking;

            case EngineType.ProductUpdates:
               return AutoUpdateEntity.ProductUpdates;

            case EngineType.ScriptDefenses:
               return AutoUpdateEntity.ScriptDefenses;

            default:
               throw new ArgumentOutOfRangeException();
         }
      }

      /// <summary>
      /// Converts subscription info string to DateTime.
      /// </summary>
      /// <param name="subscription">Subscription info string.</param>
      /// <returns>Date after conversion.</returns>
      public static DateTime ConvertSubscriptionInfoToDate(this string subscription)
      {
         try
         {
            // Only the last space-separated token is used, e.g. the date at the end of a sentence.
            // If the string has no tokens, LastOrDefault returns null and the Split on the next
            // line throws, which the catch turns into MinValue.
            var expireDateText = subscription.Split(" ".ToCharArray(), StringSplitOptions.RemoveEmptyEntries).LastOrDefault();
            var expireDateContents = expireDateText.Split("/".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
            // The first slash-separated part is read as the day, the second as the month and the
            // third as the year. Any parts after the third are ignored.
            var day = int.Parse(expireDateContents[0]);
            var month = int.Parse(expireDateContents[1]);
            var year = int.Parse(expireDateContents[2]);

            return new DateTime(year, month, day);
         }
         catch
         {
            // Every failure lands here and returns DateTime.MinValue: a null input, fewer than
            // three parts, non-numeric parts, or an impossible day or month. Callers can test for
            // that value.
            return DateTime.MinValue;
         }
      }

      /// <summary>
      /// Converts the time scale of the insights pages into the service one.
      /// </summary>
      /// <param name="timeScale">Time Scale value to convert.</param>
      /// <returns>Time Scale of service type.</returns>
      public static TimeScale ConvertInsightTimeScale(this InsightTimeScale timeScale)
      {
         // Monthly, and any InsightTimeScale value not listed, maps to TimeScale.Month.
         switch (timeScale)
         {
            case InsightTimeScale.Hourly:
               return TimeScale.Hour;

            case InsightTimeScale.Daily:
               return TimeScale.Day;

            case InsightTimeScale.Weekly:
               return TimeScale.Week;

            default:
               return TimeScale.Month;
         }
      }

      /// <summary>
      /// Converts a size in bytes into the largest unit (steps of 1024) it reaches.
      /// </summary>
      /// <param name="size">Size in bytes.</param>
      /// <returns>The size in that unit, and the unit.</returns>
      public static Tuple<double, Models.BandwidthMeasureUnit> ToSize(long size)
      {
         double value = size;
         var unit = Models.BandwidthMeasureUnit.B;
         // unit++ moves to the next numeric enum value, so the loop relies on BandwidthMeasureUnit
         // rising by one per 1024 step from B to TB. Math.Abs lets negative sizes scale as well.
         // The loop stops at TB, so larger sizes come back as a value of 1024 or more in TB. For
         // example, 3145728 bytes divides twice, giving 3 and the unit two steps above B.
         while (Math.Abs(value) >= 1024 && unit < Models.BandwidthMeasureUnit.TB)
         {
            value /= 1024;
            unit++;
         }

         return Tuple.Create(value, unit);
      }
   }
}
