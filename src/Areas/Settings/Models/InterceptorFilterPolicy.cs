/*
 * Extends Policy with a port range, address ranges, an action and a protocol.
 */
using LANDETRO.WebMonitor.UI.Services.PolicySettings;

namespace LANDETRO.WebMonitor.UI.Areas.Settings.Models
{
    public class InterceptorFilterPolicy : Policy
    {
        public string DestinationPortRange { get; set; }

        public string DestinationAddressRange { get; set; }

        public string SourceAddressRange { get; set; }

        public GatewayPolicyActionType Action { get; set; }

        public GatewayPolicyProtocolType Protocol { get; set; }

        /// <summary>
        /// True only when base.Equals holds and all five added fields match; string.Equals is
        /// ordinal and case-sensitive and treats two nulls as equal.
        /// </summary>
        public bool Equals(InterceptorFilterPolicy policy)
        {
            return (base.Equals(policy) && string.Equals(DestinationPortRange, policy.DestinationPortRange) && string.Equals(DestinationAddressRange, policy.DestinationAddressRange) && string.Equals(SourceAddressRange, policy.SourceAddressRange) && Action == policy.Action && Protocol == policy.Protocol);
        }
    }
}
