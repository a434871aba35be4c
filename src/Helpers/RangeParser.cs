/*
 * Shared helpers for range text. Start and end are joined with the separator unless they are
 * equal. Null, empty or the localized GatewayAny text are recognized as meaning no restriction.
 */
namespace LANDETRO.WebMonitor.UI.Helpers
{
    internal class RangeParser
    {
        public string GetRangeString(string start, string end)
        {
            string rangeString = "";
            if (start.Equals(end))
            {
                rangeString = start;
            }
            else
            {
                rangeString = string.Format("{0}{1}{2}", start, Resources.Resources.GatewayFilterRangeSeparator, end);
            }
            return rangeString;

        }
        public bool IsAnyPortRangeString(string rangeString)
        {
            // The GatewayAny comparison is ordinal and case-sensitive, so other casings are parsed
            // as an address or a port.
            return string.IsNullOrEmpty(rangeString) || rangeString.Equals(Resources.Resources.GatewayAny);
        }
    }
}
