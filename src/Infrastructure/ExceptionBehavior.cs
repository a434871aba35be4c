namespace LANDETRO.WebMonitor.UI.Infrastructure
{
    using System;
    using System.Web.Mvc;

    /// <summary>
    /// Turns a caught exception into the action result to return.
    /// </summary>
    public interface ExceptionBehavior
    {
        ActionResult GetExceptionResult(Exception exception);
    }
}
