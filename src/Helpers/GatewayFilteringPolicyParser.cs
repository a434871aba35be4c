/*
 * Converts between the form model InterceptorFilterPolicy and the service object GatewayPolicyData
 * in both directions. GetPolicyData parses the port and the two address strings, records each
 * ConversionException on the ModelStateDictionary under that field's name instead of throwing, and
 * returns null once model state is invalid. GetGatewayFilter goes the other way: it formats the
 * ranges back to text and builds a readable description from localized action and protocol labels.
 * A null range in either direction stands for "any".
 */
using LANDETRO.WebMonitor.UI.Areas.Settings.Models;
using LANDETRO.WebMonitor.UI.Services.PolicySettings;
using System;
using System.Collections.Generic;
using System.Web.Mvc;

namespace LANDETRO.WebMonitor.UI.Helpers
{
    internal class GatewayFilteringPolicyParser
    {
        /// <summary>
        /// Each lookup in GetPolicyDescription throws KeyNotFoundException for an action or
        /// protocol value that is not added in the constructor.
        /// </summary>
        private Dictionary<GatewayPolicyActionType, String> actionDictionary;
        private Dictionary<GatewayPolicyProtocolType, String> protocolDictionary;
        private PortRangeParser portRangeParser;

        public GatewayFilteringPolicyParser() 
        {
            portRangeParser = new PortRangeParser();
            actionDictionary = new Dictionary<GatewayPolicyActionType, string>();
            actionDictionary.Add(GatewayPolicyActionType.Allow, Resources.Resources.Allow);
            actionDictionary.Add(GatewayPolicyActionType.Block, Resources.Resources.Block);
            actionDictionary.Add(GatewayPolicyActionType.Inspect, Resources.Resources.GatewayInspect);

            protocolDictionary = new Dictionary<GatewayPolicyProtocolType, string>();
            protocolDictionary.Add(GatewayPolicyProtocolType.All, Resources.Resources.GatewayAllProtocol);
            protocolDictionary.Add(GatewayPolicyProtocolType.Tcp, Resources.Resources.GatewayTcp);
            protocolDictionary.Add(GatewayPolicyProtocolType.Udp, Resources.Resources.GatewayUdp);
        }

        /// <summary>
        /// All three fields are parsed before the validity check, so every bad field gets its own
        /// error in one pass. IsValid also counts errors already in modelState from model binding,
        /// so null can come back even when all three ranges parse. A null range here with no error
        /// means the field was empty or GatewayAny.
        /// </summary>
        public GatewayPolicyData GetPolicyData(InterceptorFilterPolicy filteringPolicy, ModelStateDictionary modelState)
        {
            PortRange destinationPort  = GetDestionationPortRange(filteringPolicy, modelState);
            IpAddressRange destinationAddress = GetDestinationAddressRange(filteringPolicy, modelState);
            IpAddressRange sourceAddress = GetSourceAddressRange(filteringPolicy, modelState);

            if (!modelState.IsValid)
            {
                return null;
            }

            // A default policy always gets protocol All, whatever was submitted, and an empty Id
            // is replaced through GetPolicyId.
            GatewayPolicyData policyData = new GatewayPolicyData()
            {
                ID = GetPolicyId(filteringPolicy.Id),
                Action = filteringPolicy.Action,
                Name = filteringPolicy.PolicyName,
                Description = filteringPolicy.PolicyDescription,
                IsDefault = filteringPolicy.IsDefault,
                IsActive = filteringPolicy.PolicyEnabled,
                DestinationPort = destinationPort,
                From = sourceAddress,
                To = destinationAddress,
                Protocol = filteringPolicy.IsDefault ? GatewayPolicyProtocolType.All : filteringPolicy.Protocol
            };

            return policyData;
        }

        /// <summary>
        /// Null To, From or DestinationPort become empty strings, which GetPolicyData parses back
        /// to null, so a round trip keeps "any". The policy argument itself must not be null.
        /// </summary>
        public InterceptorFilterPolicy GetGatewayFilter(GatewayPolicyData policy)
        {
            InterceptorFilterPolicy filteringPolicy = new InterceptorFilterPolicy()
            {
                Id = policy.ID,
                Action = policy.Action,
                PolicyName = policy.Name,
                PolicyDescription = GetPolicyDescription(policy),
                PolicyEnabled = policy.IsActive,
                IsDefault = policy.IsDefault,
                DestinationPortRange = portRangeParser.GetPortRangeString(policy.DestinationPort),
                Protocol = policy.Protocol,
                DestinationAddressRange = policy.To.FormatAs(),
                SourceAddressRange = policy.From.FormatAs()
            };

            return filteringPolicy;
        }

        /// <summary>
        /// Guid.Empty marks a policy that has no id yet; it gets a fresh Guid, while any other id
        /// is kept as is.
        /// </summary>
        private Guid GetPolicyId(Guid filterPolicyId)
        {
            Guid filterId = filterPolicyId;
            if (filterId.Equals(Guid.Empty))
            {
                filterId = Guid.NewGuid();
            }
            return filterId;
        }

        /// <summary>
        /// Each empty part is shown as GatewayAny. The format resource receives action, protocol,
        /// source, destination and port as arguments 0 to 4, in that order; for example, a null
        /// DestinationPort puts the GatewayAny text in argument 4.
        /// </summary>
        private string GetPolicyDescription(GatewayPolicyData policy) 
        {
            string portdescirpiton = String.IsNullOrEmpty(portRangeParser.GetPortRangeString(policy.DestinationPort)) ? Resources.Resources.GatewayAny : portRangeParser.GetPortRangeString(policy.DestinationPort);
            string destinationAddressDescirpiton = String.IsNullOrEmpty(policy.To.FormatAs()) ? Resources.Resources.GatewayAny : policy.To.FormatAs();
            string sourceaddressDescription = String.IsNullOrEmpty(policy.From.FormatAs()) ? Resources.Resources.GatewayAny : policy.From.FormatAs();

            return String.Format(
                Resources.Resources.GatewayPolicyDescriptionFormat,
                actionDictionary[policy.Action],
                protocolDictionary[policy.Protocol],
                sourceaddressDescription,
                destinationAddressDescirpiton,
                portdescirpiton);
        }

        /// <summary>
        /// Only ConversionException is caught. Its message is keyed by the property name, so the
        /// view can show it next to that field; other exception types propagate to the caller.
        /// </summary>
        private PortRange GetDestionationPortRange(InterceptorFilterPolicy filteringPolicy, ModelStateDictionary modelState) 
        {
            PortRange portRange;
            try
            {
                portRange = portRangeParser.GetPortRange(filteringPolicy.DestinationPortRange);
            }
            catch (ConversionException ex)
            {
                modelState.AddModelError("DestinationPortRange", ex.Message);
                portRange = null;
            }
            return portRange;
        }

        private IpAddressRange GetDestinationAddressRange(InterceptorFilterPolicy filteringPolicy, ModelStateDictionary modelState)
        {
            IpAddressRange toAddressRange;
            try
            {
                toAddressRange = new IpAddressRangeParser().Parse(filteringPolicy.DestinationAddressRange);
            }
            catch (ConversionException ex)
            {
                modelState.AddModelError("DestinationAddressRange", ex.Message);
                toAddressRange = null;
            }
            return toAddressRange;
        }

        /// <summary>
        /// Same as the destination address, but the error is keyed "SourceAddressRange"; each call
        /// creates a new IpAddressRangeParser.
        /// </summary>
        private IpAddressRange GetSourceAddressRange(InterceptorFilterPolicy filteringPolicy, ModelStateDictionary modelState)
        {
            IpAddressRange fromAddressRange;
            try
            {
                fromAddressRange = new IpAddressRangeParser().Parse(filteringPolicy.SourceAddressRange);
            }
            catch (ConversionException ex)
            {
                modelState.AddModelError("SourceAddressRange", ex.Message);
                fromAddressRange = null;
            }
            return fromAddressRange;
        }
    }
}
