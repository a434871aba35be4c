namespace LANDETRO.WebMonitor.UI.Models
{
    using System.ComponentModel.DataAnnotations;
    
    /// <summary>
    /// Represents the available reporting schedule options for a report
    /// </summary>
    public enum ReportSchedule
    {
        /// <summary>
        /// No schedule
        /// </summary>
        None,

        /// <summary>
        /// A report that only runs a single time
        /// </summary>
        Once,

        /// <summary>
        /// A report that runs every day
        /// </summary>
        Daily,

        /// <summary>
        /// A report that runs every week
        /// </summary>
        Weekly,

        /// <summary>
        /// A report that runs every month
        /// </summary>
        Monthly
    }
}
