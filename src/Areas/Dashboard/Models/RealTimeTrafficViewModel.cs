/*
 * One live traffic row with a name and a separately stored encoded form, a request count, and
 * bandwidth as text.
 */
namespace LANDETRO.WebMonitor.UI.Areas.Dashboard.Models
{
    using System;

    public class RealTimeTrafficViewModel
    {
        public int Index { get; set; }

        public int ID { get; set; }

        public string Name { get; set; }

        public string EncodedName { get; set; }

        public Int64 Requests { get; set; }

        public string Bandwidth { get; set; }
    }
}
