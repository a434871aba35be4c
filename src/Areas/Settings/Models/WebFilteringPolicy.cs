/*
 * Web filtering policy with a reputation threshold from 1 to 100, category subtypes, override
 * rules and a CloneToRemote flag. RemoteFilteringPolicy reuses all of these unchanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using LANDETRO.WebMonitor.UI.Infrastructure;

namespace LANDETRO.WebMonitor.UI.Areas.Settings.Models
{
    public class WebFilteringPolicy : AdvancedInternetPolicy
    {
        public bool FilterOnReputation { get; set; }
        [Display(Name = "Reputation Index")]
        [WebMonitorRequired]
        [WebMonitorRange(1, 100)]
        public int FilterOnReputationIndex { get; set; }

        public IList<CategorySubType> CategorySubTypes { get; set; }

        public IList<WebFilteringPolicyRule> OverrideRules { get; set; }

        public bool CloneToRemote { get; set; }
    }

    public class RemoteFilteringPolicy : WebFilteringPolicy
    {
    }

    public class WebFilteringPolicyRule
    {
        /// <summary>
        /// The ID is nullable, so a rule can exist without one. Each rule pairs an action with its
        /// list of rule strings.
        /// </summary>
        public Guid? ID { get; set; }
        public CategoryTypeAction CategoryTypeAction { get; set; }
        public IEnumerable<string> Rule { get; set; }
    }
}
