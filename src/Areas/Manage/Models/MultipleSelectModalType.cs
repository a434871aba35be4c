/*
 * Kinds of item that a multiple-select modal can be opened for.
 */
namespace LANDETRO.WebMonitor.UI.Areas.Manage.Models
{
    public enum MultipleSelectModalType
    {
        ForApplication,
        ForWebCat,
        ForAppCat,
        ForFiles,
        ForFilesCat
    }
}
