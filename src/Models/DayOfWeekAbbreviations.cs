/*
 * Two-letter day names that Json.NET writes as names such as "Mo" rather than as numbers, starting
 * at Su.
 */
namespace LANDETRO.WebMonitor.UI.Models
{
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;

    [JsonConverter(typeof(StringEnumConverter))]
    public enum DayOfWeekAbbreviations
    {
        Su,
        Mo,
        Tu,
        We,
        Th,
        Fr,
        Sa
    }
}
