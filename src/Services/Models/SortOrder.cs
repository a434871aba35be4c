namespace LANDETRO.WebMonitor.UI.Services.Models
{
    /// <summary>
    /// Direction of a list's order.
    /// </summary>
    public enum SortOrder
    {
        NoSort,
        Ascending,
        Descending
    }
}
