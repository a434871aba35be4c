using System;
using System.Collections.Generic;
using LANDETRO.WebMonitor.UI.Common;
using LANDETRO.WebMonitor.UI.Infrastructure;
using System.ComponentModel.DataAnnotations;

namespace LANDETRO.WebMonitor.UI.Areas.Settings.Models
{
    /// <summary>
    /// Authorization rule: who it applies to, whose data they may view, and what access they get.
    /// </summary>
    public class AuthorizationRuleSettings
    {
        /// <summary>
        /// Id is a Guid; Name is required and at most 255 characters.
        /// </summary>
        [WebMonitorRequired]
        public Guid Id { get; set; }

        [WebMonitorStringLength(255)]
        [WebMonitorRequired]        
        public string Name { get; set; }

        [WebMonitorRequired]
        public bool Enabled { get; set; }

        public IEnumerable<WindowsAccount> ApplyTo { get; set; }

        public IEnumerable<WindowsAccount> ViewDataFor { get; set; }
        
        public AuthorizationAccess AuthorizationAccess { get; set; }

        /// <summary>
        /// Provide an item that is added to applyTo list
        /// </summary>
        [UniqueEntry]
        [Display(Name = "value")]
        public string ApplyToItemToAdd { get; set; }

        /// <summary>
        /// Provide an item that is added to viewDataFor list
        /// </summary>
        [UniqueEntry]
        [Display(Name = "value")]
        public string ViewDataForItemToAdd { get; set; }
    }
}
