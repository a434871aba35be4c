/*
 * Validation attribute that holds a date format string and passes it to the browser in an
 * unobtrusive client rule named "datevalidation", together with an error message built from the
 * field's display name.
 */
namespace LANDETRO.WebMonitor.UI.Infrastructure
{
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using System.Web.Mvc;

    public class DateValidation : ValidationAttribute, IClientValidatable
    {
        /// <summary>
        /// Set once by the constructor and read only when the client rule is built.
        /// </summary>
        private string dateTimeFormat = string.Empty;

        public DateValidation(string dateTimeFormat)
        {
            this.dateTimeFormat = dateTimeFormat;
        }

        public override bool IsValid(object value)
        {
            return true;
        }

        /// <summary>
        /// Fills the {0} placeholder of the configured error message with the field name, so "{0}
        /// is not a date" with the name "Start" gives "Start is not a date".
        /// </summary>
        public override string FormatErrorMessage(string name)
        {
            return string.Format(ErrorMessageString, name);
        }

        /// <summary>
        /// Yields a single rule with the formatted message and a "format" parameter that carries
        /// the format string given to the constructor.
        /// </summary>
        IEnumerable<ModelClientValidationRule> IClientValidatable.GetClientValidationRules(ModelMetadata metadata, ControllerContext context)
        {
            string errorMessage = FormatErrorMessage(metadata.DisplayName);
            ModelClientValidationRule clientValidationRule = new ModelClientValidationRule();
            clientValidationRule.ErrorMessage = errorMessage;
            clientValidationRule.ValidationType = "datevalidation";
            clientValidationRule.ValidationParameters.Add("format", dateTimeFormat);
            yield return clientValidationRule;
        }
    }
}
