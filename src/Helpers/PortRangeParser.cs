/*
 * Converts between port text and PortRange. Null, empty or the GatewayAny text means any port and
 * parses to null. A single port becomes a range with equal start and end, and two ports joined by
 * the separator become a range. Formatting goes back through RangeParser, so a one-port range
 * prints as the plain number and a null range as an empty string.
 */
using LANDETRO.WebMonitor.UI.Helpers;
using LANDETRO.WebMonitor.UI.Services.PolicySettings;
using System;

namespace LANDETRO.WebMonitor.UI.Helpers
{
    internal class PortRangeParser
    {
        private RangeParser rangeParser;
        public PortRangeParser()
        {
            rangeParser = new RangeParser();
        }

        public string GetPortRangeString(PortRange portRange)
        {
            string portRangeString = "";
            if (portRange != null)
            {
                portRangeString = rangeParser.GetRangeString(portRange.Start.ToString(), portRange.End.ToString());
            }
            return portRangeString;
        }

        public PortRange GetPortRange(string portRangeString)
        {
            if (!rangeParser.IsAnyPortRangeString(portRangeString))
            {
                // More than one separator character produces more than two parts and is rejected.
                String[] rangeParts = portRangeString.Split(Resources.Resources.GatewayFilterRangeSeparator.ToCharArray());
                if (rangeParts.Length > 2)
                {
                    throw new ConversionException(String.Format(Resources.Resources.GatewayTooManyPortsFormat, portRangeString));
                }
                else if (rangeParts.Length == 2)
                {
                    return GetPortRange(rangeParts[0], rangeParts[1]);
                }
                else
                {
                    // A single port, e.g. "80", is parsed as both start and end, so Start = End =
                    // 80.
                    return GetPortRange(portRangeString, portRangeString);
                }
            }
            else
            {
                return null;
            }
        }

        private UInt16 ParsePort(string port)
        {
            try
            {
                // "abc" raises FormatException and "-1" or "70000" raise OverflowException. The
                // overflow message shows the allowed bounds 0 and 65535, not the input.
                return UInt16.Parse(port);
            }
            catch (FormatException)
            {
                throw new ConversionException(String.Format(Resources.Resources.GatewayUnableToParsePortFormat, port));
            }
            catch (OverflowException)
            {
                throw new ConversionException(String.Format(Resources.Resources.GatewayOverflowPortFormat, (UInt16)0, UInt16.MaxValue));
            }
        }

        private PortRange GetPortRange(string startPortString, string endPortString)
        {
            UInt16 startPort = ParsePort(startPortString);
            UInt16 endPort = ParsePort(endPortString);

            // A reversed pair such as 90 then 80 is rejected; equal ports are allowed.
            if (startPort > endPort)
            {
                throw new ConversionException(String.Format(Resources.Resources.GatewayStartPortGreaterThanEndPort, startPortString, endPortString));
            }

            return new PortRange()
            {
                Start = startPort,
                End = endPort,
            };
        }
    }
}
