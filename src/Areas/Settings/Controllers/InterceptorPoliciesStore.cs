/*
 * Reads and changes the stored gateway filtering policies on behalf of the settings controller.
 * GatewayFilteringPolicyParser converts between the stored GatewayPolicyData entries and the
 * InterceptorFilterPolicy objects the views use. Each change loads the complete GatewayPolicies
 * object from PolicySettingsService, edits its List in memory, and writes the whole object back
 * with UpdateGatewayPolicies. Nothing is cached, so every call sees the latest saved list.
 */
namespace LANDETRO.WebMonitor.UI.Areas.Settings.Controllers
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Web.Mvc;
    using Models;
    using LANDETRO.WebMonitor.UI.Helpers;
    using LANDETRO.WebMonitor.UI.Services;
    using Services.PolicySettings;

    /// <summary>
    /// This class is used to get, save , modify and remove
    /// Interceptor policies
    /// </summary>
    public class InterceptorPoliciesStore
    {
        /// <summary>
        /// One parser instance is created in the constructor and reused for every conversion.
        /// </summary>
        private GatewayFilteringPolicyParser policyParser;
        private PolicySettingsService policySettingsService { get; set; }

        public InterceptorPoliciesStore(PolicySettingsService policySettingsService)
        {
            this.policySettingsService = policySettingsService;
            this.policyParser = new GatewayFilteringPolicyParser();
        }
        
        /// <summary>
        /// Returns a list of all available interceptor policies
        /// </summary>
        /// <returns></returns>
        private IEnumerable<InterceptorFilterPolicy> GetExistingInterceptorFilterPolicy()
        {
            // Reads the saved list fresh on every call and converts each entry, keeping the stored
            // order.
            GatewayPolicies policies = this.policySettingsService.GetGatewayPolicies();
            List<InterceptorFilterPolicy> existingPolicies = new List<InterceptorFilterPolicy>();
            foreach (var policy in policies.List)
            {
                existingPolicies.Add(policyParser.GetGatewayFilter(policy));
            }
            return existingPolicies;
        }
        
        /// <summary>
        /// Adds interceptor filter policy
        /// </summary>
        /// <param name="interceptorPolicy">Interceptor fuilter policy object</param>
        /// <param name="modelState">Error list</param>
        public void SubmitPolicy(InterceptorFilterPolicy interceptorPolicy, ModelStateDictionary modelState)
        {
            // The parser reports problems by adding errors to modelState, not by throwing.
            var policyToAdd = policyParser.GetPolicyData(interceptorPolicy, modelState);
            // IsValid also reflects errors added earlier, for example during model binding, so any
            // existing error stops the save.
            if (!modelState.IsValid)
            {
                return;
            }
            var policies = policySettingsService.GetGatewayPolicies();
            // Policies are matched by Id. A new policy is inserted at index 0 so it appears first;
            // an existing one is replaced in place and keeps its position.
            if (!policies.List.Exists(policyData => policyData.ID.Equals(interceptorPolicy.Id)))
            {
                policies.List.Insert(0, policyToAdd);
            }
            else
            {
                var index = policies.List.FindIndex(policyData => policyData.ID.Equals(interceptorPolicy.Id));
                policies.List[index] = policyToAdd;                              
            }
            
            // The whole list is written back, not just the changed entry.
            policySettingsService.UpdateGatewayPolicies(policies);
        }
        
        /// <summary>
        /// Removes the interceptor filter paolicy
        /// </summary>
        /// <param name="interceptorPolicy">Interceptor filter policy object</param>
        public void RemovePolicy(InterceptorFilterPolicy interceptorPolicy)
        {
            // An id that is not present leaves the list unchanged, but the list is still written
            // back.
            var policies = policySettingsService.GetGatewayPolicies();
            if (policies.List.Exists(policyData => policyData.ID.Equals(interceptorPolicy.Id)))
            {
                policies.List.Remove(policies.List.Find(policyData => policyData.ID.Equals(interceptorPolicy.Id)));
            }
            policySettingsService.UpdateGatewayPolicies(policies);
        }

        /// <summary>
        /// Removes filter policy
        /// </summary>
        /// <param name="policyId">Interceptor Policy ID</param>
        public void RemovePolicy(Guid policyId)
        {
            // Works like the overload above, but takes the id directly, as the Ajax remove action
            // sends it.
            var interceptorPolicies = policySettingsService.GetGatewayPolicies();
            if (interceptorPolicies.List.Exists(policyData => policyData.ID.Equals(policyId)))
            {
                interceptorPolicies.List.Remove(interceptorPolicies.List.Find(policyData => policyData.ID.Equals(policyId)));
            }
            policySettingsService.UpdateGatewayPolicies(interceptorPolicies);
        }

        /// <summary>
        /// Changes current state of interceptor filter policy
        /// </summary>
        /// <param name="policyId">Interceptor policy ID</param>
        public void ChangePolicyState(Guid policyId)
        {
            // Flips IsActive on the first entry with the given id, then writes the list back; an
            // unknown id saves the list unchanged.
            var interceptorPolicies = policySettingsService.GetGatewayPolicies();
            if (interceptorPolicies.List.Exists(policyData => policyData.ID.Equals(policyId)))
            {
                var indexOfPolicyInList = interceptorPolicies.List.FindIndex(policyData => policyData.ID.Equals(policyId));

                var policyInList = interceptorPolicies.List.ElementAt(indexOfPolicyInList);
                policyInList.IsActive = !policyInList.IsActive;
            }
            policySettingsService.UpdateGatewayPolicies(interceptorPolicies);
        }

        /// <summary>
        /// Returns interceptor filter policy by policy unique Id
        /// </summary>
        /// <param name="id">Policy ID</param>
        /// <returns>Interceptor filter policy object</returns>
        public InterceptorFilterPolicy GetPolicy(Guid id)
        {
            // Find returns null when no stored policy has this id, and that result is passed
            // straight to the parser.
            var policyData = policySettingsService.GetGatewayPolicies().List
                .Find(policy => policy.ID.Equals(id));
            return policyParser.GetGatewayFilter(policyData);
        }

        /// <summary>
        /// Builds a new list that holds exactly the policies named in policyIds, in that order. For
        /// example, stored [A, B, C] with ids [C, A, B] is saved as [C, A, B]; a stored policy left
        /// out of the ids is not in the saved list.
        /// </summary>
        public void ReorderPolicies(IEnumerable<Guid> policyIds, IEnumerable<int> order)
        {
            var policies = new GatewayPolicies();
            policies.List = new List<GatewayPolicyData>();
            var gatewayPolicies = policySettingsService.GetGatewayPolicies();
            List<Guid> policyIdsList = new List<Guid>(policyIds);
            // ToDictionary throws ArgumentException if two stored policies share an ID, and the
            // indexer below throws KeyNotFoundException for an id that is not stored.
            Dictionary<Guid, GatewayPolicyData> gatewayPolicyData = gatewayPolicies.List.ToDictionary(x => x.ID, x => x);

            for (int i = 0; i < policyIdsList.Count(); i++)
            {
                policies.List.Add(gatewayPolicyData[policyIdsList[i]]);
            }
            policySettingsService.UpdateGatewayPolicies(policies);
        }

        /// <summary>
        /// Public entry point used by the controller to fill ViewBag; each call reads the policies
        /// again.
        /// </summary>
        public IEnumerable<InterceptorFilterPolicy> GetPoliciesList()
        {
            return GetExistingInterceptorFilterPolicy();
        }
    }
}
