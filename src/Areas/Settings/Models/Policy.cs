/*
 * Base policy edit model with a Guid id, a required name, enabled and default flags, a description
 * and an integer order. Its id is a Guid, unlike the long id in WBPolicy.
 */
using System;
using System.ComponentModel.DataAnnotations;
using LANDETRO.WebMonitor.UI.Infrastructure;
using LANDETRO.WebMonitor.UI.Services.Models;

namespace LANDETRO.WebMonitor.UI.Areas.Settings.Models
{
    /// <summary>
    /// Class which represents a policy
    /// </summary>
    public class Policy
    {
        public Guid Id { get; set; }

        [Display(Name = "Policy Name")]
        [WebMonitorRequired]
        public string PolicyName { get; set; }

        public bool PolicyEnabled { get; set; }

        public bool IsDefault { get; set; }

        public string PolicyDescription { get; set; }

        public int Order { get; set; }
    }
}
