/*
 * Validation attribute whose server check always passes. It only emits a client rule of type
 * uniqueentry, so the uniqueness test and its "The X already exists." message depend on script
 * registered for that type.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Web.Mvc;

namespace LANDETRO.WebMonitor.UI.Infrastructure
{
  public class UniqueEntryAttribute : ValidationAttribute, IClientValidatable
  {
    public override bool IsValid(object value)
    {
      return true;
    }

    public override string FormatErrorMessage(string name)
    {
      return "The " + name + " already exists.";
    }

    public IEnumerable<ModelClientValidationRule> GetClientValidationRules(ModelMetadata metadata,
      ControllerContext context)
    {
      yield return new ModelClientValidationRule
      {
        ErrorMessage = FormatErrorMessage(metadata.GetDisplayName()),
        ValidationType = "uniqueentry"
      };
    }
  }
}
