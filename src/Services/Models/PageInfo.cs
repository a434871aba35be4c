namespace LANDETRO.WebMonitor.UI.Services.Models
{
    /// <summary>
    /// One page of a list: Page counts from 1.
    /// </summary>
    public class PageInfo
    {
        public int Page { get; set; }
        public int PageSize { get; set; }
    }
}
