// Stand-in for the WebActivator package (not served by NuGet here): assembly attributes naming
// static methods to run before the application starts and when it shuts down. ASP.NET (Mono
// honours it) calls ActivationManager.Run through System.Web's own PreApplicationStartMethod
// attribute on this assembly; Run calls every WebActivator.PreApplicationStartMethod it finds in
// the application's assemblies and arranges for the ApplicationShutdownMethod ones to run when
// the application shuts down.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Web.Compilation;
using System.Web.Hosting;

[assembly: System.Web.PreApplicationStartMethod(typeof(WebActivator.ActivationManager), "Run")]

namespace WebActivator
{
    /// <summary>Names a static parameterless method to call before the application starts.</summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class PreApplicationStartMethodAttribute : Attribute
    {
        public PreApplicationStartMethodAttribute(Type type, string methodName)
        {
            Type = type;
            MethodName = methodName;
        }

        public Type Type { get; private set; }

        public string MethodName { get; private set; }

        public void InvokeMethod()
        {
            ActivationManager.InvokeStaticMethod(Type, MethodName);
        }
    }

    /// <summary>Names a static parameterless method to call when the application shuts down.</summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ApplicationShutdownMethodAttribute : Attribute
    {
        public ApplicationShutdownMethodAttribute(Type type, string methodName)
        {
            Type = type;
            MethodName = methodName;
        }

        public Type Type { get; private set; }

        public string MethodName { get; private set; }

        public void InvokeMethod()
        {
            ActivationManager.InvokeStaticMethod(Type, MethodName);
        }
    }

    public static class ActivationManager
    {
        private static readonly object sync = new object();
        private static bool started;
        private static bool shutDown;
        private static List<Assembly> assemblies = new List<Assembly>();

        /// <summary>
        /// Calls every PreApplicationStartMethod found in the application's assemblies (once per
        /// app domain) and arranges for the shutdown methods to run when the application stops.
        /// </summary>
        public static void Run()
        {
            lock (sync)
            {
                if (started)
                {
                    return;
                }
                started = true;
                assemblies = GetApplicationAssemblies();
            }

            if (HostingEnvironment.IsHosted)
            {
                HostingEnvironment.RegisterObject(new ShutdownHook());
            }
            // The application's app domain is unloaded when it stops, whether or not the host
            // calls registered objects.
            AppDomain.CurrentDomain.DomainUnload += (sender, e) => Shutdown();

            foreach (var attribute in GetAttributes<PreApplicationStartMethodAttribute>())
            {
                attribute.InvokeMethod();
            }
        }

        /// <summary>Calls every ApplicationShutdownMethod once; later calls do nothing.</summary>
        public static void Shutdown()
        {
            lock (sync)
            {
                if (!started || shutDown)
                {
                    return;
                }
                shutDown = true;
            }
            foreach (var attribute in GetAttributes<ApplicationShutdownMethodAttribute>())
            {
                try
                {
                    attribute.InvokeMethod();
                }
                catch (Exception e)
                {
                    // One failing shutdown method must not keep the others from running.
                    Trace.TraceError("WebActivator: shutdown method {0}.{1} failed: {2}",
                        attribute.Type == null ? "?" : attribute.Type.FullName, attribute.MethodName, e);
                }
            }
        }

        internal static void InvokeStaticMethod(Type type, string methodName)
        {
            if (type == null || string.IsNullOrEmpty(methodName))
            {
                throw new InvalidOperationException("WebActivator: an activation attribute names no type or method.");
            }
            MethodInfo method = type.GetMethod(methodName,
                BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (method == null)
            {
                throw new InvalidOperationException("WebActivator: " + type.FullName +
                    " has no static parameterless method named '" + methodName + "'.");
            }
            try
            {
                method.Invoke(null, null);
            }
            catch (TargetInvocationException e)
            {
                if (e.InnerException == null)
                {
                    throw;
                }
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }

        private static IEnumerable<T> GetAttributes<T>() where T : Attribute
        {
            List<Assembly> scanned;
            lock (sync)
            {
                scanned = assemblies.ToList();
            }
            foreach (Assembly assembly in scanned)
            {
                object[] found;
                try
                {
                    found = assembly.GetCustomAttributes(typeof(T), false);
                }
                catch (Exception e)
                {
                    Trace.TraceWarning("WebActivator: cannot read the attributes of {0}: {1}", assembly.FullName, e.Message);
                    continue;
                }
                foreach (T attribute in found.Cast<T>())
                {
                    yield return attribute;
                }
            }
        }

        /// <summary>Under ASP.NET the bin and configured assemblies; elsewhere those already loaded.</summary>
        private static List<Assembly> GetApplicationAssemblies()
        {
            IEnumerable<Assembly> candidates = null;
            if (HostingEnvironment.IsHosted)
            {
                try
                {
                    ICollection referenced = BuildManager.GetReferencedAssemblies();
                    if (referenced != null)
                    {
                        candidates = referenced.OfType<Assembly>();
                    }
                }
                catch (Exception e)
                {
                    Trace.TraceWarning("WebActivator: BuildManager.GetReferencedAssemblies failed, using loaded assemblies: {0}", e.Message);
                }
            }
            if (candidates == null)
            {
                candidates = AppDomain.CurrentDomain.GetAssemblies();
            }
            return candidates.Where(a => !a.IsDynamic).Distinct().ToList();
        }

        private sealed class ShutdownHook : IRegisteredObject
        {
            public void Stop(bool immediate)
            {
                Shutdown();
                HostingEnvironment.UnregisterObject(this);
            }
        }
    }
}
