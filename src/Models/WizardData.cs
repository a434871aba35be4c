/*
 * A wizard's title, its page names, and a model of any shape typed as dynamic.
 */
using System.Collections.Generic;

namespace LANDETRO.WebMonitor.UI.Models
{
    public class WizardData
    {
        public string Title { get; set; }
        public IEnumerable<string> Pages { get; set; }
        public dynamic WizardModel { get; set; }
    }
}
