/*
 * Subclasses of the standard required, string-length and range attributes that keep their checks
 * and only replace the error text with resource format strings.
 */
using System.ComponentModel.DataAnnotations;
using System.Web.Mvc;

namespace LANDETRO.WebMonitor.UI.Infrastructure
{
  public sealed class WebMonitorRequiredAttribute : RequiredAttribute
  {
    public override string FormatErrorMessage(string name)
    {
      return string.Format(Resources.Resources.ValidationRequiredFormat, name);
    }
  }

  public sealed class WebMonitorStringLengthAttribute : StringLengthAttribute
  {
    public WebMonitorStringLengthAttribute(int maximumLength)
      : base(maximumLength)
    {
    }
    public override string FormatErrorMessage(string name)
    {
      // The field name and MaximumLength are passed as the first and second format arguments.
      return string.Format(Resources.Resources.ValidationStringLengthFormat, name, MaximumLength);
    }
  }

  public sealed class WebMonitorRangeAttribute : RangeAttribute
  {
    /// <summary>
    /// The int and long overloads pass the bounds straight to the matching RangeAttribute
    /// constructors.
    /// </summary>
    public WebMonitorRangeAttribute(int minimun, int maximum) : base(minimun, maximum)
    {
    }

    public WebMonitorRangeAttribute(long minimun, long maximum) :
      base(minimun, maximum)
    {
    }

    public override string FormatErrorMessage(string name)
    {
      // The field name, Minimum and Maximum are passed as the three format arguments.
      return string.Format(Resources.Resources.ValidationRangeFormat, name, Minimum, Maximum);
    }
  }
}
