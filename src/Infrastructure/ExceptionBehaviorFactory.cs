namespace LANDETRO.WebMonitor.UI.Infrastructure
{
    using System;

    /// <summary>
    /// Chooses the exception behavior for a given exception.
    /// </summary>
    internal interface ExceptionBehaviorFactory
    {
        ExceptionBehavior Build(Exception exception);
    }
}
