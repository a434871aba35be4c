// Stand-in for Ninject.Web.Mvc, Ninject's ASP.NET MVC 3 integration (not served by NuGet here):
// the Bootstrapper that puts a kernel behind MVC's DependencyResolver and filter providers, and
// the two HTTP modules the app registers at start-up. MVC 3 creates controllers and Razor view
// pages through DependencyResolver.Current.GetService(type), so their [Inject] properties are
// filled by the kernel; filter attributes are injected by the filter provider below.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Web;
using System.Web.Mvc;

namespace Ninject.Web.Mvc
{
    /// <summary>Builds the application's kernel and wires it into MVC; ShutDown undoes it.</summary>
    public class Bootstrapper
    {
        private static readonly object sync = new object();
        private static IDependencyResolver previousResolver;
        private static readonly List<KeyValuePair<IFilterProvider, IFilterProvider>> replacedProviders =
            new List<KeyValuePair<IFilterProvider, IFilterProvider>>();

        /// <summary>The kernel of the running application, or null before Initialize and after ShutDown.</summary>
        public static IKernel Kernel { get; private set; }

        public void Initialize(Func<IKernel> createKernelCallback)
        {
            if (createKernelCallback == null)
            {
                throw new ArgumentNullException("createKernelCallback");
            }
            lock (sync)
            {
                if (Kernel != null)
                {
                    throw new InvalidOperationException("The bootstrapper is already initialized; call ShutDown first.");
                }
                IKernel kernel = createKernelCallback();
                if (kernel == null)
                {
                    throw new InvalidOperationException("The kernel callback returned null.");
                }

                var standardKernel = kernel as StandardKernel;
                if (standardKernel != null)
                {
                    standardKernel.Activated = OnePerRequestModule.Track;
                }

                previousResolver = DependencyResolver.Current;
                DependencyResolver.SetResolver(new NinjectDependencyResolver(kernel));
                ReplaceFilterProviders(kernel);
                Kernel = kernel;
            }
        }

        public void ShutDown()
        {
            lock (sync)
            {
                IKernel kernel = Kernel;
                if (kernel == null)
                {
                    return;
                }
                RestoreFilterProviders();
                if (previousResolver != null)
                {
                    DependencyResolver.SetResolver(previousResolver);
                    previousResolver = null;
                }
                var standardKernel = kernel as StandardKernel;
                if (standardKernel != null)
                {
                    standardKernel.Activated = null;
                }
                kernel.Dispose();
                Kernel = null;
            }
        }

        private static void ReplaceFilterProviders(IKernel kernel)
        {
            FilterProviderCollection providers = FilterProviders.Providers;
            bool attributeProviderFound = false;
            for (int i = 0; i < providers.Count; i++)
            {
                IFilterProvider original = providers[i];
                IFilterProvider replacement = null;
                if (original.GetType() == typeof(FilterAttributeFilterProvider))
                {
                    replacement = new InjectingFilterAttributeFilterProvider(kernel);
                    attributeProviderFound = true;
                }
                else if (original is GlobalFilterCollection)
                {
                    replacement = new InjectingGlobalFilterProvider(kernel, (GlobalFilterCollection)original);
                }
                if (replacement != null)
                {
                    providers[i] = replacement;
                    replacedProviders.Add(new KeyValuePair<IFilterProvider, IFilterProvider>(replacement, original));
                }
            }
            if (!attributeProviderFound)
            {
                var added = new InjectingFilterAttributeFilterProvider(kernel);
                providers.Add(added);
                replacedProviders.Add(new KeyValuePair<IFilterProvider, IFilterProvider>(added, null));
            }
        }

        private static void RestoreFilterProviders()
        {
            FilterProviderCollection providers = FilterProviders.Providers;
            foreach (var pair in replacedProviders)
            {
                int index = providers.IndexOf(pair.Key);
                if (index < 0)
                {
                    continue;
                }
                if (pair.Value == null)
                {
                    providers.RemoveAt(index);
                }
                else
                {
                    providers[index] = pair.Value;
                }
            }
            replacedProviders.Clear();
        }
    }

    /// <summary>
    /// MVC's dependency resolver over the kernel: GetService returns a new instance for anything the
    /// kernel can resolve (bound types and concrete classes) and null for interfaces and abstract
    /// types without a binding, so MVC falls back to its own defaults for those.
    /// </summary>
    public class NinjectDependencyResolver : IDependencyResolver
    {
        public NinjectDependencyResolver(IKernel kernel)
        {
            if (kernel == null)
            {
                throw new ArgumentNullException("kernel");
            }
            Kernel = kernel;
        }

        public IKernel Kernel { get; private set; }

        public object GetService(Type serviceType)
        {
            return Kernel.TryGet(serviceType);
        }

        public IEnumerable<object> GetServices(Type serviceType)
        {
            // There are no multiple bindings of one service in this container.
            return Enumerable.Empty<object>();
        }
    }

    /// <summary>
    /// MVC's attribute filter provider, with attribute instances made afresh for each request (not
    /// cached), each injected by the kernel before MVC runs it.
    /// </summary>
    public class InjectingFilterAttributeFilterProvider : FilterAttributeFilterProvider
    {
        private readonly IKernel kernel;

        public InjectingFilterAttributeFilterProvider(IKernel kernel)
            : base(false)
        {
            this.kernel = kernel;
        }

        public override IEnumerable<Filter> GetFilters(ControllerContext controllerContext, ActionDescriptor actionDescriptor)
        {
            List<Filter> filters = base.GetFilters(controllerContext, actionDescriptor).ToList();
            foreach (Filter filter in filters)
            {
                kernel.Inject(filter.Instance);
            }
            return filters;
        }
    }

    /// <summary>
    /// Passes on the global filters, injecting each filter instance once, the first time it is
    /// served. Global filters live as long as the application, so what they are given is not
    /// tracked as belonging to the request.
    /// </summary>
    public class InjectingGlobalFilterProvider : IFilterProvider
    {
        private readonly IKernel kernel;
        private readonly IFilterProvider globalFilters;
        private readonly ConditionalWeakTable<object, object> injected = new ConditionalWeakTable<object, object>();
        private readonly object sync = new object();

        public InjectingGlobalFilterProvider(IKernel kernel, GlobalFilterCollection globalFilters)
        {
            this.kernel = kernel;
            this.globalFilters = globalFilters;
        }

        public IEnumerable<Filter> GetFilters(ControllerContext controllerContext, ActionDescriptor actionDescriptor)
        {
            List<Filter> filters = globalFilters.GetFilters(controllerContext, actionDescriptor).ToList();
            lock (sync)
            {
                foreach (Filter filter in filters)
                {
                    object marker;
                    if (injected.TryGetValue(filter.Instance, out marker))
                    {
                        continue;
                    }
                    using (OnePerRequestModule.SuppressTracking())
                    {
                        kernel.Inject(filter.Instance);
                    }
                    injected.Add(filter.Instance, filter.Instance);
                }
            }
            return filters;
        }
    }

    /// <summary>
    /// Ends each request by disposing, newest first, the disposable objects the kernel created during
    /// it (everything is transient, so nothing else holds them for longer).
    /// </summary>
    public sealed class OnePerRequestModule : IHttpModule
    {
        private static readonly object ItemsKey = new object();

        [ThreadStatic]
        private static int suppressDepth;

        public void Init(HttpApplication context)
        {
            context.EndRequest += (sender, e) => DisposeRequestObjects(((HttpApplication)sender).Context);
        }

        public void Dispose()
        {
        }

        /// <summary>Remembers a disposable object created by the kernel during the current request.</summary>
        internal static void Track(object instance)
        {
            var disposable = instance as IDisposable;
            HttpContext context = HttpContext.Current;
            if (disposable == null || context == null || suppressDepth > 0)
            {
                return;
            }
            var tracked = context.Items[ItemsKey] as List<IDisposable>;
            if (tracked == null)
            {
                tracked = new List<IDisposable>();
                context.Items[ItemsKey] = tracked;
            }
            tracked.Add(disposable);
        }

        /// <summary>While the returned scope is open, objects created on this thread are not tracked.</summary>
        internal static IDisposable SuppressTracking()
        {
            suppressDepth++;
            return new TrackingSuppression();
        }

        internal static void DisposeRequestObjects(HttpContext context)
        {
            if (context == null)
            {
                return;
            }
            var tracked = context.Items[ItemsKey] as List<IDisposable>;
            if (tracked == null)
            {
                return;
            }
            context.Items.Remove(ItemsKey);
            for (int i = tracked.Count - 1; i >= 0; i--)
            {
                try
                {
                    tracked[i].Dispose();
                }
                catch (Exception e)
                {
                    Trace.TraceError("OnePerRequestModule: disposing {0} failed: {1}", tracked[i].GetType().FullName, e);
                }
            }
        }

        private sealed class TrackingSuppression : IDisposable
        {
            private bool disposed;

            public void Dispose()
            {
                if (!disposed)
                {
                    disposed = true;
                    suppressDepth--;
                }
            }
        }
    }

    /// <summary>Injects each HttpApplication instance ([Inject] properties of the Global.asax class) through the kernel.</summary>
    public sealed class HttpApplicationInitializationModule : IHttpModule
    {
        public void Init(HttpApplication context)
        {
            IKernel kernel = Bootstrapper.Kernel;
            if (kernel == null || context == null)
            {
                return;
            }
            // The application object outlives any one request, so its dependencies are not tracked.
            using (OnePerRequestModule.SuppressTracking())
            {
                kernel.Inject(context);
            }
        }

        public void Dispose()
        {
        }
    }
}
