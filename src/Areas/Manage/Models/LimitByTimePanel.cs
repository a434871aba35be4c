/*
 * Holds a surf time limit: a threshold, its unit and the interval it applies over, with the whole
 * panel also checked by ValidateTimePanel.
 */
using LANDETRO.WebMonitor.UI.Infrastructure;
using LANDETRO.WebMonitor.UI.Models;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace LANDETRO.WebMonitor.UI.Areas.Manage.Models 
{
    [ValidateTimePanel]
    public class LimitByTimePanel : PanelBase, IPanel
    {
        [RegularExpression("[0-9]*$", ErrorMessageResourceName = "JqueryValidationMessageSetDigits", ErrorMessageResourceType = typeof(Resources.Resources))]
        [DisplayName("Limit")]
        [Required(ErrorMessageResourceName = "ValidationRequiredFormat", ErrorMessageResourceType = typeof(Resources.Resources))]
        [Range(1, int.MaxValue, ErrorMessageResourceName = "ValidationRangeFormat", ErrorMessageResourceType = typeof(Resources.Resources))]
        public int TimeThresholdValue { get; set; }

        public SurfTimeUnits MeasureUnit { get; set; }

        public ThresholdTimeInterval TimeScale { get; set; }

        /// <summary>
        /// A threshold of 0, the int default, means unset; since the range starts at 1, a panel
        /// that passes validation is never empty.
        /// </summary>
        public bool IsEmpty()
        {
            return TimeThresholdValue == 0;
        }
    }
}
