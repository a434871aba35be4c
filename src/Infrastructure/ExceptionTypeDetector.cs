namespace LANDETRO.WebMonitor.UI.Infrastructure
{
    using System.Collections.Generic;
    using System;
    using LANDETRO.WebMonitor.UI.Services;

    /// <summary>
    /// Detects the type of a thrown exception according to the types defined in <see cref="WebMonitorExceptionType"/>.
    /// </summary>
    /// <remarks>
    /// This detector better organizes a way that exceptions behaviors can be associated with an specific type or <c>null</c>.
    /// </remarks>
    internal static class ExceptionTypeDetector
    {
        /// <summary>
        /// Lookup is by exact runtime type, so subclasses of these exceptions do not match.
        /// </summary>
        private static Dictionary<Type, WebMonitorExceptionType> typeResolver =
            new Dictionary<Type, WebMonitorExceptionType>()
            {
                { typeof(FilterRulesException), WebMonitorExceptionType.FilterRules },
                { typeof(RemoteRulesException), WebMonitorExceptionType.RemoteRules },
            };

        /// <summary>
        /// Gets the <see cref="WebMonitorExceptionType"/> type of an exception.
        /// </summary>
        /// <param name="exception">The thrown exception</param>
        /// <returns>The <see cref="WebMonitorExceptionType"/> of the exception or <c>null</c> if there is no match.</returns>
        public static WebMonitorExceptionType? GetType(Exception exception)
        {
            // A null exception throws here; the caller must pass a non-null instance.
            if (typeResolver.ContainsKey(exception.GetType()))
            {
                return typeResolver[exception.GetType()];
            }

            // Null means no specific type, letting callers fall back to general handling.
            return null;
        }
    }
}
