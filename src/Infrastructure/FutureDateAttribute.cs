/*
 * Validation attribute that accepts only dates of today or later and reports a fixed resource
 * message.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace LANDETRO.WebMonitor.UI.Infrastructure
{
  public class FutureDateAttribute : ValidationAttribute
  {
    public override bool IsValid(object value)
    {
      DateTime dateVal;
      if (!DateTime.TryParse(value.ToString(), out dateVal))
        return false;

      // Comparing Date with Today ignores the time of day, so 23:59 yesterday fails and 00:00
      // today passes.
      return dateVal.Date >= DateTime.Today;
    }

    public override string FormatErrorMessage(string name)
    {
      return Resources.Resources.NoPastDateMessage;
    }
  }
}
