using System;
using System.Collections.Generic;

namespace LANDETRO.WebMonitor.UI.Services.PolicySettings
{
    /// <summary>
    /// The gateway's filter rules, in the order they apply.
    /// </summary>
    public class GatewayPolicies
    {
        public GatewayPolicies()
        {
            List = new List<GatewayPolicyData>();
        }

        public List<GatewayPolicyData> List { get; set; }
    }

    /// <summary>
    /// One gateway filter rule. A null address range or port range means any.
    /// </summary>
    public class GatewayPolicyData
    {
        public Guid ID { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public bool IsDefault { get; set; }
        public bool IsActive { get; set; }
        public GatewayPolicyActionType Action { get; set; }
        public GatewayPolicyProtocolType Protocol { get; set; }
        public PortRange DestinationPort { get; set; }
        public IpAddressRange From { get; set; }
        public IpAddressRange To { get; set; }
    }

    public class PortRange
    {
        public ushort Start { get; set; }
        public ushort End { get; set; }
    }

    public class IpAddressRange
    {
        public string Start { get; set; }
        public string End { get; set; }
    }
}
