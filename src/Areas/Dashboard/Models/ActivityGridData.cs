/*
 * Pairs activity page state with the names of a grid's first and last columns.
 */
using LANDETRO.WebMonitor.UI.Models;
using System;

namespace LANDETRO.WebMonitor.UI.Areas.Dashboard.Models
{
    public class ActivityGridData 
    {
        public ActivityData ActivityData { get; set; }

        public string FirstColumnName { get; set; }

        public String LastColumnNane { get; set; }
    }
}
