/*
 * A Windows account as a Name paired with its Sid.
 */
namespace LANDETRO.WebMonitor.UI.Areas.Settings.Models
{
    public class WindowsAccount
    {
        public string Name { get; set; }
        public string Sid { get; set; }
    }
}
