/*
 * Validation attribute whose server check always passes. It only emits a client rule of type
 * validentry, so rejecting input with "The X is not valid." depends on script registered for that
 * type.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Web.Mvc;

namespace LANDETRO.WebMonitor.UI.Infrastructure
{
  public class ValidEntryAttribute : ValidationAttribute, IClientValidatable
  {
    public override bool IsValid(object value)
    {
      return true;
    }

    public override string FormatErrorMessage(string name)
    {
      return "The " + name + " is not valid.";
    }

    public IEnumerable<ModelClientValidationRule> GetClientValidationRules(ModelMetadata metadata, 
      ControllerContext context)
    {
      yield return new ModelClientValidationRule
      {
        ErrorMessage = FormatErrorMessage(metadata.GetDisplayName()),
        ValidationType = "validentry"
      };
    }
  }
}
