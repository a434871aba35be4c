/*
 * Validation attribute that reads the AccessControlEntry from the validation context. When IsUser
 * is set, the trimmed non-empty Name is checked as a user through NetworkService; otherwise it
 * must match the exact IP pattern from Constants. Any failure is reported against the Name member.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Text.RegularExpressions;
using LANDETRO.WebMonitor.UI.Areas.Settings.Models;
using LANDETRO.WebMonitor.UI.Services;
using LANDETRO.WebMonitor.UI.Common;

namespace LANDETRO.WebMonitor.UI.Infrastructure
{
  public class ValidAccessControlEntryAttribute : ValidationAttribute
  {
    /// <summary>
    /// Regular expression that allows a valid expression (eg. 122.122.122.122)
    /// </summary>
    private static readonly Regex IpExactRegex = new Regex(Constants.IpExactRegex, RegexOptions.Compiled);

    protected override ValidationResult IsValid(object value, ValidationContext validationContext)
    {
      // The value comes from the whole object, not from the value argument. If the instance is not
      // an AccessControlEntry, or its Name is null or empty, validation passes.
      var accessControlEntry = validationContext.ObjectInstance as AccessControlEntry;
      var memberNames = new List<string>
      {
        "Name"
      };

      var networkService = new NetworkService();
      if ((accessControlEntry != null) && !(string.IsNullOrEmpty(accessControlEntry.Name)))
      {
        // Trimming lets surrounding spaces pass, but the error messages echo the untrimmed Name.
        var name = accessControlEntry.Name.Trim();
        if (accessControlEntry.IsUser)
        {
          if (networkService.ValidateUser(name))
          {
            return ValidationResult.Success;
          }
          else
          {
            return new ValidationResult(string.Format("{0} is not a valid user name.", accessControlEntry.Name), memberNames);
          }
        }
        // Only entries that are not users reach this check.
        if (IpExactRegex.IsMatch(name))
        {
          return ValidationResult.Success;
        }
        else
        {
          return new ValidationResult(string.Format("{0} is not a valid IP address.", accessControlEntry.Name), memberNames);
        }
      }
      return ValidationResult.Success;
    }

  }
}
