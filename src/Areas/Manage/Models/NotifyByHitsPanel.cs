/*
 * Holds a hit count threshold and the interval it is counted over. Unlike the limit panels, its
 * range starts at 0.
 */
using LANDETRO.WebMonitor.UI.Models;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace LANDETRO.WebMonitor.UI.Areas.Manage.Models
{
    public class NotifyByHitsPanel : PanelBase, IPanel
    {
        [RegularExpression("[0-9]*$", ErrorMessageResourceName = "ValidationMustBeANumberFormat", ErrorMessageResourceType = typeof(Resources.Resources))]
        [Required(ErrorMessageResourceName = "ValidationRequiredFormat", ErrorMessageResourceType = typeof(Resources.Resources))]
        [Range(0, int.MaxValue, ErrorMessageResourceName = "ValidationRangeFormat", ErrorMessageResourceType = typeof(Resources.Resources))]
        [DisplayName("Hits")]       
        public int Hits { get; set; }

        public HitsTimeInterval TimeScale { get; set; }

        /// <summary>
        /// So 0 is both a valid submitted value and the empty marker: a panel set to 0 hits reads
        /// the same as one never filled in.
        /// </summary>
        public bool IsEmpty()
        {
            return Hits == 0;
        }
    }
}
