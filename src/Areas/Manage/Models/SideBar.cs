/*
 * Feeds the policy sidebar: the policies listed with their status and order, whether they are
 * remote policies, and whether disabled ones are hidden.
 */
using LANDETRO.WebMonitor.UI.Models;
using System;
using System.Collections.Generic;

namespace LANDETRO.WebMonitor.UI.Areas.Manage.Models
{
    public class SideBar
    {
        public List<PolicyStatus> ListOfPolicies { get; set; }

        public bool IsForRemotePolicy { get; set; }

        public bool HideDisabledPolicies { get; set; }
    }

    public class PolicyStatus
    {
        public Guid PolicyID { get; set; }

        public RuleType RuleType { get; set; }

        public string PolicyName { get; set; }

        public bool IsEnabled { get; set; }

        public bool IsExpired { get; set; }

        public int PolicyOrder { get; set; }
    }
}
