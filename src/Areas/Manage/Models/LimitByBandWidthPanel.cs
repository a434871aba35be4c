/*
 * Holds a bandwidth limit: a threshold with its unit, traffic direction and the time interval it
 * applies over.
 */
using LANDETRO.WebMonitor.UI.Models;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace LANDETRO.WebMonitor.UI.Areas.Manage.Models 
{
    public class LimitByBandWidthPanel : PanelBase, IPanel
    {       
        [RegularExpression("[0-9]*$", ErrorMessageResourceName = "JqueryValidationMessageSetDigits", ErrorMessageResourceType = typeof(Resources.Resources))]
        [Range(1,int.MaxValue, ErrorMessageResourceName = "ValidationRangeFormat", ErrorMessageResourceType = typeof(Resources.Resources))]
        [DisplayName("Threshold")]
        [Required(ErrorMessageResourceName = "ValidationRequiredFormat", ErrorMessageResourceType = typeof(Resources.Resources))]
        public int BandwidthThresholdValue { get; set; }  

        public BandwidthMeasureUnit MeasureUnit { get; set; }

        public BandwidthDirection BandWidthDirection { get; set; }

        public ThresholdTimeInterval TimeScale { get; set; }

        /// <summary>
        /// Zero, the int default, marks the limit as unset; validation rejects 0 because the range
        /// starts at 1, so a submitted threshold of 0 fails while an untouched panel reads as
        /// empty.
        /// </summary>
        public bool IsEmpty()
        {
            return BandwidthThresholdValue == 0;
        }
    }
}
