/*
 * Makes a property required only while none of the named sibling properties has a value. The
 * attribute itself applies a RequiredAttribute test to the value. RequiredIfValidator reads each
 * named property from the container by reflection and drops null readings. It reports the
 * attribute's ErrorMessage only when the value fails that test and no reading is left. Client
 * rules are those of the base validator.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.ComponentModel.DataAnnotations;
using System.Web.Mvc;

namespace LANDETRO.WebMonitor.UI.Infrastructure
{
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = true, Inherited = true)]
    public class CustomRequiredIfAttribute : ValidationAttribute
    {
        private readonly RequiredAttribute innerAttribute = new RequiredAttribute();

        public string[] DependentProperty { get; set; }

        public CustomRequiredIfAttribute() { }

        public CustomRequiredIfAttribute(string[] dependentProperty)
        {
            DependentProperty = dependentProperty;
        }

        public override bool IsValid(object value)
        {
            // The inner RequiredAttribute rejects null and, by default, empty or whitespace-only
            // strings.
            return innerAttribute.IsValid(value);
        }
    }

    public class RequiredIfValidator : DataAnnotationsModelValidator<CustomRequiredIfAttribute>
    {

        public RequiredIfValidator(ModelMetadata metadata, ControllerContext context, CustomRequiredIfAttribute attribute)
            : base(metadata, context, attribute)
        {
        }

        public override IEnumerable<ModelClientValidationRule> GetClientValidationRules()
        {
            return base.GetClientValidationRules();
        }

        public override IEnumerable<ModelValidationResult> Validate(object container)
        {
            List<object> dependentValues = new List<object>();
            foreach (var otherProperty in Attribute.DependentProperty)
            {
                // A name that matches no public property is skipped, so it counts the same as a
                // property holding null.
                PropertyInfo field = Metadata.ContainerType.GetProperty(otherProperty);
                if (field != null)
                {
                    object dependentValue = field.GetValue(container, null);
                    dependentValues.Add(dependentValue);
                }
            }

            //Remove null values for checking if its null or not
            dependentValues.RemoveAll(item => item == null);

            // Example: Model "" with readings [null, "x"] leaves one value after the nulls are
            // removed, so no error is reported. With readings [null, null], the list is empty and
            // the error is reported.
            if (!Attribute.IsValid(Metadata.Model))
            {
                //If we have no dependent values
                if (dependentValues.Count == 0)
                {
                    yield return new ModelValidationResult { Message = Attribute.ErrorMessage };

                }
            }


        }
    }
}
