/*
 * Validation attribute for a semicolon-separated list of IP addresses. Each trimmed, non-empty
 * item must match the exact IP pattern from Constants, and the error names the first item that
 * fails.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Text.RegularExpressions;
using LANDETRO.WebMonitor.UI.Common;

namespace LANDETRO.WebMonitor.UI.Infrastructure
{
  public class ValidIpArrayAttribute : ValidationAttribute
  {
    /// <summary>
    /// Regular expression that allows a valid expression (eg. 122.122.122.122)
    /// </summary>
    private static readonly Regex IpExactRegex =
        new Regex(Constants.IpExactRegex, RegexOptions.Compiled);

    protected override ValidationResult IsValid(object value, ValidationContext validationContext)
    {
      // A null value counts as valid.
      if (value == null)
      {
        return ValidationResult.Success;
      }

      var ipAddressesList =
          value
              .ToString()
              .Trim()
              .Split(";".ToCharArray(), StringSplitOptions.RemoveEmptyEntries)
              .Select(s => s.Trim())
              .Where(s => !string.IsNullOrEmpty(s));

      foreach (var ipAddress in ipAddressesList)
      {
        // Validation returns at the first bad item, so at most one address is reported per check.
        if (!IpExactRegex.IsMatch(ipAddress))
        {
          return new ValidationResult(
                  string.Format("'{0}' is not a valid IP address.", ipAddress));
        }
      }

      return ValidationResult.Success;
    }
  }
}
