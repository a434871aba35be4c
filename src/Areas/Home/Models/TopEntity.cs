/*
 * One row of a top list: a name and its preformatted value text.
 */
namespace LANDETRO.WebMonitor.UI.Areas.Home.Models
{
    public class TopEntity
    {
        public string Name { get; set; }
        public string Value { get; set; }
    }
}
