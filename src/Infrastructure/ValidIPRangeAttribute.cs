/*
 * Validation attribute that emits a "validateiprange" client rule with a fixed error text.
 */
namespace LANDETRO.WebMonitor.UI.Infrastructure
{
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using System.Web.Mvc;

    public class ValidIPRangeAttribute : ValidationAttribute, IClientValidatable
    {
        public override bool IsValid(object value)
        {
            return true;
        }

        /// <summary>
        /// Ignores any configured ErrorMessage, so for the name "Address" it returns "The Address
        /// is not valid."
        /// </summary>
        public override string FormatErrorMessage(string name)
        {
            return "The " + name + " is not valid.";
        }

        /// <summary>
        /// Yields one rule with no parameters, and GetDisplayName falls back to the property name
        /// when no display name is set.
        /// </summary>
        public IEnumerable<ModelClientValidationRule> GetClientValidationRules(ModelMetadata metadata, ControllerContext context)
        {
            ModelClientValidationRule clientValidationRule = new ModelClientValidationRule();
            clientValidationRule.ErrorMessage = FormatErrorMessage(metadata.GetDisplayName());
            clientValidationRule.ValidationType = "validateiprange";
            yield return clientValidationRule;
        }

    }
}
