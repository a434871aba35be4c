/*
 * Turns an exception into an ExceptionBehavior whose GetExceptionResult supplies the ActionResult
 * to return. The ExceptionBehaviorBuilder singleton keeps a dictionary from an exact exception
 * type to a factory. Create looks up the exception's runtime type, and that factory checks the
 * type again before building its behavior. Any failure along the way is traced as a warning and
 * turned into null. Filter-rule and remote-rule exceptions both yield a 302 status result, while a
 * WebMonitorException yields a behavior whose result is null, leaving the caller to deal with it.
 */
using System;
using System.Collections.Generic;
using LANDETRO.WebMonitor.UI.Services;
using System.Web.Mvc;
using System.Diagnostics;

namespace LANDETRO.WebMonitor.UI.Infrastructure
{
    internal class FilterRulesExceptionBehavior : ExceptionBehavior
    {
        public ActionResult GetExceptionResult(Exception exception)
        {
            // Only the status code is set here; no Location header is added to the 302.
            return new HttpStatusCodeResult(302);
        }
    }

    internal class RemoteRulesExceptionBehavior : ExceptionBehavior
    {
        public ActionResult GetExceptionResult(Exception exception)
        {
            return new HttpStatusCodeResult(302);
        }
    }

    internal class OldWebMonExceptionBehavior : ExceptionBehavior
    {
        public ActionResult GetExceptionResult(Exception exception)
        {
            // here we intentionally return null, and allow the calling code to handle working with the exception and formatting messages appropriately.
            // this is because there was no established pattern for exception handling at the time of writing this handler.
            // You should try to usks ExceptionBehaviorBuilder when you need to handle exceptions.
            return null;
        }
    }

    #region Exception factory instances

    internal class OldWebMonitorExceptionBehaviorBuilder : ExceptionBehaviorFactory
    {
        public ExceptionBehavior Build(Exception exception)
        {
            if (exception is WebMonitorException)
            {
                return new OldWebMonExceptionBehavior();
            }

            // Reached only when this factory is handed an exception of another type; the exception
            // is attached as the inner exception.
            throw new InvalidOperationException("unable to handle exception: {0}", exception);
        }
    }

    internal class FilterRulesExceptionBehaviorBuilder : ExceptionBehaviorFactory
    {
        public ExceptionBehavior Build(Exception exception)
        {
            if (exception is FilterRulesException)
            {
                return new FilterRulesExceptionBehavior();
            }

            throw new InvalidOperationException("unable to handle exception: {0}", exception);
        }
    }

    internal class RemoteRulesExceptionBehaviorBuilder : ExceptionBehaviorFactory
    {
        public ExceptionBehavior Build(Exception exception)
        {
            if (exception is RemoteRulesException)
            {
                return new RemoteRulesExceptionBehavior();
            }

            throw new InvalidOperationException("unable to handle exception: {0}", exception);
        }
    }
    #endregion // exception behavior factories

    public class ExceptionBehaviorBuilder
    {
        /// <summary>
        /// Created on the first GetInstance call and returned to every later call.
        /// </summary>
        private static ExceptionBehaviorBuilder instance = null;
        /// <summary>
        /// Keys are exact runtime types, and lookup uses GetType, so a subclass of a listed
        /// exception finds no entry and ends in the unknown-exception path.
        /// </summary>
        private Dictionary<System.Type, ExceptionBehaviorFactory> builder;

        private ExceptionBehaviorBuilder()
        {
            builder = new Dictionary<Type, ExceptionBehaviorFactory>();

            builder[typeof(WebMonitorException)] = new OldWebMonitorExceptionBehaviorBuilder();
            builder[typeof(FilterRulesException)] = new FilterRulesExceptionBehaviorBuilder();
            builder[typeof(RemoteRulesException)] = new RemoteRulesExceptionBehaviorBuilder();
        }

        public static ExceptionBehaviorBuilder GetInstance()
        {
            if (instance == null)
                instance = new ExceptionBehaviorBuilder();

            return instance;
        }

        public ExceptionBehavior Create(Exception exception)
        {
            try
            {
                // Example: a FilterRulesException finds FilterRulesExceptionBehaviorBuilder, which
                // returns a behavior giving a 302 result. An ArgumentException finds no key,
                // throws below, is caught and logged, and Create returns null.
                if (builder.ContainsKey(exception.GetType()))
                {
                    return builder[exception.GetType()].Build(exception);
                }

                throw new InvalidOperationException("unknown exception: {0}", exception);
            }
            catch (Exception ex)
            {
                // Both the unknown-type throw and any throw from a factory land here, so callers
                // get null rather than an exception and must check for it.
                Log.Trace.TraceEvent(TraceEventType.Warning, 0, "unable to create exception behavior: {0}", ex);
            }

            return null;
        }
    }

}
