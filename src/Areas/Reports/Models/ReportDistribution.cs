/*
 * Delivery settings for a generated report in three formats, PDF, XLS and DOC, each with the same
 * four parts: an on/off flag, a destination folder, a recipient list and one pending recipient
 * being typed in.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Web;
using System.Web.Mvc;
using LANDETRO.WebMonitor.UI.Infrastructure;

namespace LANDETRO.WebMonitor.UI.Areas.Reports.Models
{
    public class ReportDistribution
    {
        public bool DistributePDF { get; set; }

        /// <summary>
        /// Each format's folder carries a required marker and a 255-character cap.
        /// </summary>
        [WebMonitorStringLength(255)]
        [WebMonitorRequired]
        [Display(Name = "PDF Folder Destination")]
        public string FolderDestinationPDF { get; set; }

        public IEnumerable<string> EmailRecipientsPDF { get; set; }

        /// <summary>
        /// Only one recipient at a time is entered here; UniqueEntry is applied to it before it
        /// joins EmailRecipientsPDF.
        /// </summary>
        [UniqueEntry]
        [Display(Name = "item")]
        public string EmailRecipientPDFToAdd { get; set; }
        
        public bool DistributeXLS { get; set; }

        [WebMonitorRequired]
        [Display(Name = "XLS Folder Destination")]
        [WebMonitorStringLength(255)]
        public string FolderDestinationXLS { get; set; }

        /// <summary>
        /// The XLS group repeats the PDF group's layout; the same attributes appear on its folder
        /// field, in a different order.
        /// </summary>
        public IEnumerable<string> EmailRecipientsXLS { get; set; }

        [UniqueEntry]
        [Display(Name = "item")]
        public string EmailRecipientXLSToAdd { get; set; }
        
        public bool DistributeDOC { get; set; }

        [WebMonitorStringLength(255)]
        [WebMonitorRequired]
        [Display(Name = "DOC Folder Destination")]
        public string FolderDestinationDOC { get; set; }

        public IEnumerable<string> EmailRecipientsDOC { get; set; }

        [UniqueEntry]
        [Display(Name = "item")]
        public string EmailRecipientDOCToAdd { get; set; }
    }
}
