/*
 * One task entry: a string ID, an integer priority, a name, a message and a URL.
 */
namespace LANDETRO.WebMonitor.UI.Areas.Dashboard.Models
{
    public class TaskItem
    {
        public string Id { get; set; }

        public int Priority { get; set; }

        public string Name { get; set; }

        public string Message { get; set; }

        public string Url { get; set; }
    }
}
