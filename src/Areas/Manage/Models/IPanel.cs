/*
 * Contract for panels that can report whether they hold no content.
 */
namespace LANDETRO.WebMonitor.UI.Areas.Manage.Models
{
    public interface IPanel
    {
        bool IsEmpty();
    }
}
