/*
 * Says where a generated report goes for each export format: PDF, XLS and DOC each get a flag, a
 * destination folder and a list of mail recipients.
 */
using System;
using System.Collections.Generic;

namespace LANDETRO.WebMonitor.UI.Services.Models
{
    /// <summary>
    /// Service-side counterpart of Areas.Reports.Models.ReportDistribution, mapped by AutoMapper (see MvcApplication.InitMapper).
    /// </summary>
    public class ReportDistribution
    {
        /// <summary>
        /// Nothing in this class ties a flag to its folder or recipients, so a folder can be set
        /// while its flag is false.
        /// </summary>
        public bool DistributePDF { get; set; }
        public string FolderDestinationPDF { get; set; }
        public IEnumerable<string> EmailRecipientsPDF { get; set; }
        public bool DistributeXLS { get; set; }
        public string FolderDestinationXLS { get; set; }
        public IEnumerable<string> EmailRecipientsXLS { get; set; }
        public bool DistributeDOC { get; set; }
        public string FolderDestinationDOC { get; set; }
        public IEnumerable<string> EmailRecipientsDOC { get; set; }
    }
}
