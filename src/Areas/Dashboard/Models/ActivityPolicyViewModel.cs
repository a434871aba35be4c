/*
 * One row of a policy grid: a policy's ID, raw and display names, action and type. It also holds
 * three count-and-percentage pairs for breaches, policies and users, with each percentage held as
 * text.
 */
using System;

namespace LANDETRO.WebMonitor.UI.Areas.Dashboard.Models
{
    public class ActivityPolicyViewModel
    {
        public Int64 Index { get; set; }

        public Int64 ID { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// This is kept beside Name, and nothing here derives one from the other.
        /// </summary>
        public string PrettyName { get; set; }

        public Int32 BreachedCount { get; set; }

        public string BreachedPercentage { get; set; }

        public Int32 PoliciesCount { get; set; }

        public string PoliciesPercentage { get; set; }

        public Int32 UsersCount { get; set; }

        public string UsersPercentage { get; set; }

        public string Action { get; set; }

        public string Type { get; set; }
    }
}
