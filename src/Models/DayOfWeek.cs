namespace LANDETRO.WebMonitor.UI.Models
{
    using System;
    using System.ComponentModel.DataAnnotations;
    
    /// <summary>
    /// A data model that represents a day of the week
    /// </summary>
    public enum DayOfWeek
    {
        /// <summary>
        /// Unqualified DayOfWeek inside this namespace means this type, not System.DayOfWeek. The
        /// order, starting at Sunday = 0, matches System.DayOfWeek, so casting between them keeps
        /// the same day.
        /// </summary>
        Sunday,
        Monday,
        Tuesday,
        Wednesday,
        Thursday,
        Friday,
        Saturday
    }
}
