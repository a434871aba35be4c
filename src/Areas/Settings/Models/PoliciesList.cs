/*
 * A sequence of policies plus two flags: whether it is resettable and whether it has a default.
 */
using System.Collections.Generic;

namespace LANDETRO.WebMonitor.UI.Areas.Settings.Models
{
    public class PoliciesList
    {
        public IEnumerable<Policy> Policies { get; set; }
        public bool Resetable { get; set; }
        public bool HasDefault { get; set; }
    }
}
