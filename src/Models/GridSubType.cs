/*
 * Grid sub-types with explicit values: Default is 0, Websites is 1 and Applications is 2.
 */
namespace LANDETRO.WebMonitor.UI.Models
{
    public enum GridSubType
    {
        Default = 0,

        Websites = 1,

        Applications = 2,
    }
}
