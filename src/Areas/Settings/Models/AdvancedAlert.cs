using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using LANDETRO.WebMonitor.UI.Infrastructure;

namespace LANDETRO.WebMonitor.UI.Areas.Settings.Models
{
    /// <summary>
    /// Alert that can also be limited to a list of website categories.
    /// </summary>
    public class AdvancedAlert : AlertDetails
    {
        /// <summary>
        /// Categories already chosen; CategoryToAdd holds the next one and must not repeat an
        /// entry.
        /// </summary>
        public IEnumerable<string> Categories { get; set; }

        /// <summary>
        /// Provide additional information to determine the type of 
        /// category added to the Categories list.
        /// </summary>
        [Display(Name = "Category")]
        [UniqueEntry]
        public string CategoryToAdd { get; set; }
    } // AdvancedAlert class
} // Settings namespace
