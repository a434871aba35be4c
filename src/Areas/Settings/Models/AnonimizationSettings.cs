/*
 * Holds the anonymization toggle and two password pairs. MVC's Compare attribute adds the resource
 * error message when a confirmation differs from its password.
 */
using System.ComponentModel.DataAnnotations;
using System.Web.Mvc;

namespace LANDETRO.WebMonitor.UI.Areas.Settings.Models
{
    public class AnonimizationSettings
    {
        public bool IsEnabled { get; set; }

        [Display(Name = "password")]
        public string Password1 { get; set; }

        [Display(Name = "password")]
        public string Password2 { get; set; }

        /// <summary>
        /// Confirm1 is checked against Password1 and Confirm2 against Password2; two null values
        /// count as matching.
        /// </summary>
        [System.Web.Mvc.Compare("Password1", ErrorMessageResourceType = typeof(Resources.Resources), ErrorMessageResourceName = "OptionsConfirmNotMatchPassword")]
        public string Confirm1 { get; set; }

        [System.Web.Mvc.Compare("Password2", ErrorMessageResourceType = typeof(Resources.Resources), ErrorMessageResourceName = "OptionsConfirmNotMatchPassword")]
        public string Confirm2 { get; set; }
    }
}
