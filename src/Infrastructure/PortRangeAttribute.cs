using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace LANDETRO.WebMonitor.UI.Infrastructure
{
    /// <summary>
    ///  This class derives from ValidationAttribute , and implemnents the IClientValidatable interface 
    ///  This implementation of the IClientValidatable interface allows the PortRangeAttribute validation attribute
    ///  to work on the client. In effect , the PortRange validation attribute , requires a valid value from 
    ///  greater then 1 and less than 65535 , port range validation attribute will prevent 
    ///  user from entering an invalid value on the client and server side 
    /// </summary>
    public class PortRangeAttribute : ValidationAttribute, IClientValidatable
    {
        /// <summary>
        /// Both bounds are exclusive, so 1 and 65535 are rejected and 2 through 65534 pass.
        /// </summary>
        private int min_val = 1;
        private int max_val = 65535;

        /// <summary>
        /// Perform a server side validation and test what user enter is within range
        /// </summary>
        /// <param name="value"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        protected override ValidationResult IsValid(object value, System.ComponentModel.DataAnnotations.ValidationContext context)
        {
               
            // The cast throws if the value is null or not a boxed int, so this attribute suits
            // non-nullable int properties only.
            if ((int)value > min_val && (int)value < max_val)
            {
                return ValidationResult.Success;
            }
            else
            {
                return new ValidationResult(Resources.Resources.PortValidationMessage);
            }
        }

        /// <summary>
        /// This portRangeValidation will generates client side rule , that matches the Js validation event 
        /// </summary>
        /// <param name="metadata"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        public IEnumerable<ModelClientValidationRule> GetClientValidationRules(ModelMetadata metadata, ControllerContext context) {
            // Sends no range parameters, so the client "portrange" script must apply the same
            // bounds on its own.
            yield return new ModelClientValidationRule()
            {
                ErrorMessage = Resources.Resources.PortValidationMessage,
                ValidationType ="portrange"
            };
        }

    }
}
