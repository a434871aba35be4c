/*
 * Holds the per-engine panel model, which the Engine action fills and SetCheckInterval binds back,
 * and the three blocking flags that the settings form edits.
 */
using LANDETRO.WebMonitor.UI.Models;
using Resources;
using System.ComponentModel.DataAnnotations;

namespace LANDETRO.WebMonitor.UI.Areas.Settings.Models
{
    public class SecurityEnginesModel
    {
        public AutoUpdateEntity EngineType { get; set; }

        public bool IsEngineEnabled { get; set; }

        public bool IsEngineLicensed { get; set; }

        public bool IsEngineAutoUpdateEnabled { get; set; }
        
        public string EngineVersion { get; set; }

        /// <summary>
        /// The interval is required and limited to 1..5040. SetCheckInterval relies on this through
        /// ModelState and returns false for values such as 0 or 6000.
        /// </summary>
        [Required(ErrorMessageResourceName = "JqueryValidationMessageSetRequired", ErrorMessageResourceType = typeof(Resources.Resources))]
        [Range(1, 5040, ErrorMessageResourceName = "JqueryValidationMessageSetRange", ErrorMessageResourceType = typeof(Resources.Resources))]
        public int UpdateCheckInterval { get; set; }
    }

    public class KasperskyDetails
    {
        public bool BlockSuspicious { get; set; }

        public bool BlockCorrupted { get; set; }

        public bool BlockPasswordProtected { get; set; }
    }
}
