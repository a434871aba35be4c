namespace LANDETRO.WebMonitor.UI.Infrastructure
{
    /// <summary>
    /// Provides information about redirection upon exception.
    /// </summary>
    public struct ExceptionRedirectInformation
    {
        /// <summary>
        /// Gets or sets the view name to be presented once the exception is caught.
        /// </summary>
        public string ViewName { get; set; }
    }
}
