/*
 * Checks a boolean property so that, when it is true, a second boolean property named in the
 * constructor must also be true. A false value always passes. The second property is found by
 * reflection on the validated object's type and read from the instance. A failure carries the
 * message given to the constructor.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Reflection;
using System.Web;

namespace LANDETRO.WebMonitor.UI.Infrastructure
{
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = true, Inherited = true)]
    public class RequiredIfTrueAttribute : ValidationAttribute
    {
        private String otherPropertyName;
        private string errorMessage;

        public RequiredIfTrueAttribute(string otherPropertyName, string errorMessage)
        {
            this.otherPropertyName = otherPropertyName;
            this.errorMessage = errorMessage;
        }

        protected override ValidationResult IsValid(object value, ValidationContext validationContext)
        {
            try
            {
                PropertyInfo property = validationContext.ObjectType.GetProperty(otherPropertyName);
                
                // The value must be a bool. Example: value true with the other property false
                // gives the error, while value false returns success without reading the other
                // property.
                if ((bool)value)
                {
                    object otherPropertyValue = property.GetValue(validationContext.ObjectInstance, null);
                    if ((bool)otherPropertyValue)
                    {
                        return ValidationResult.Success;
                    }
                    else
                        return new ValidationResult(errorMessage);
                }
                else
                {
                    return ValidationResult.Success;
                }
            }
            catch (Exception e) {
                throw e;
            }
        }
    }
}
