/*
 * Model for the WebGrade panel that WebGradeEngine builds.
 */
using Resources;
using System.ComponentModel.DataAnnotations;

namespace LANDETRO.WebMonitor.UI.Areas.Settings.Models
{
    public class WebGradeEngineModel
    {
        public bool IsEngineEnabled { get; set; }

        public bool IsEngineAutoUpdateEnabled { get; set; }
        
        public bool IsLicensed { get; set; }

        /// <summary>
        /// Unlike SecurityEnginesModel, the minimum interval is 30 and there is no upper bound
        /// below int.MaxValue; for example 20 fails and 6000 passes.
        /// </summary>
        [Required(ErrorMessageResourceName = "JqueryValidationMessageSetRequired", ErrorMessageResourceType = typeof(Resources.Resources))]
        [Range(30, int.MaxValue, ErrorMessageResourceName = "JqueryValidationMessageSetRange", ErrorMessageResourceType = typeof(Resources.Resources))]
        public int UpdateCheckInterval { get; set; }

        public bool IsOnlineLookupEnabled { get; set; }

        public string EngineVersion { get; set; }
    }
}
