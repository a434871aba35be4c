// Stand-in for the Ninject library (not served by NuGet here): a small dependency-injection
// container with only the members this web console calls. Everything it makes is transient
// (a new instance per resolution). Concrete classes resolve whether or not they are bound;
// interfaces and abstract classes resolve only through a binding to a concrete type.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using Ninject.Modules;

namespace Ninject
{
    /// <summary>Marks a public settable property that the kernel fills when it creates or injects an object.</summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public sealed class InjectAttribute : Attribute
    {
    }

    /// <summary>Thrown when a type can be resolved in principle but its activation fails.</summary>
    public class ActivationException : Exception
    {
        public ActivationException(string message) : base(message)
        {
        }
    }

    /// <summary>First step of a binding: says what the service is resolved to.</summary>
    public interface IBindingToSyntax<T>
    {
        IBindingWithSyntax<T> ToSelf();
    }

    /// <summary>Later steps of a binding: extra values applied on activation.</summary>
    public interface IBindingWithSyntax<T>
    {
        IBindingWithSyntax<T> WithPropertyValue(string name, object value);
    }

    public interface IKernel : IDisposable
    {
        IBindingToSyntax<T> Bind<T>();

        /// <summary>Resolves T; throws <see cref="ActivationException"/> if it cannot.</summary>
        T Get<T>();

        /// <summary>Resolves the type; throws <see cref="ActivationException"/> if it cannot.</summary>
        object Get(Type service);

        /// <summary>Resolves T, or returns null when T has no binding and is not a concrete class.</summary>
        T TryGet<T>();

        /// <summary>Resolves the type, or returns null when it has no binding and is not a concrete class.</summary>
        object TryGet(Type service);

        /// <summary>True when the type has a usable implementation with a constructor whose parameters all resolve.</summary>
        bool CanResolve(Type service);

        /// <summary>Fills every public settable [Inject] property of an existing object.</summary>
        void Inject(object instance);

        /// <summary>Runs the modules' Load methods against this kernel.</summary>
        void Load(params NinjectModule[] modules);
    }

    internal sealed class Binding
    {
        public Binding(Type service)
        {
            Service = service;
            PropertyValues = new List<KeyValuePair<string, object>>();
        }

        public Type Service { get; private set; }

        /// <summary>Null until ToSelf() is called; a binding without implementation resolves nothing.</summary>
        public Type Implementation { get; set; }

        public List<KeyValuePair<string, object>> PropertyValues { get; private set; }
    }

    internal sealed class BindingBuilder<T> : IBindingToSyntax<T>, IBindingWithSyntax<T>
    {
        private readonly Binding binding;

        public BindingBuilder(Binding binding)
        {
            this.binding = binding;
        }

        public IBindingWithSyntax<T> ToSelf()
        {
            if (!StandardKernel.IsSelfBindable(typeof(T)))
            {
                throw new ActivationException("Cannot bind " + typeof(T).FullName + " to itself: it is not a concrete class.");
            }
            binding.Implementation = typeof(T);
            return this;
        }

        public IBindingWithSyntax<T> WithPropertyValue(string name, object value)
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException("name");
            }
            binding.PropertyValues.Add(new KeyValuePair<string, object>(name, value));
            return this;
        }
    }

    public class StandardKernel : IKernel, IDisposable
    {
        private static readonly ConcurrentDictionary<Type, PropertyInfo[]> injectableProperties =
            new ConcurrentDictionary<Type, PropertyInfo[]>();

        private readonly ConcurrentDictionary<Type, Binding> bindings = new ConcurrentDictionary<Type, Binding>();
        private readonly ConcurrentDictionary<Type, ConstructorInfo> constructorCache = new ConcurrentDictionary<Type, ConstructorInfo>();
        private volatile bool disposed;

        /// <summary>
        /// Called with every object the kernel creates (set by Ninject.Web.Mvc's Bootstrapper to track
        /// the disposable objects created during a web request).
        /// </summary>
        internal Action<object> Activated;

        public StandardKernel(params NinjectModule[] modules)
        {
            Load(modules);
        }

        public bool IsDisposed
        {
            get { return disposed; }
        }

        public IBindingToSyntax<T> Bind<T>()
        {
            CheckNotDisposed();
            var binding = new Binding(typeof(T));
            // A later binding of the same service replaces the earlier one.
            bindings[typeof(T)] = binding;
            constructorCache.Clear();
            return new BindingBuilder<T>(binding);
        }

        public void Load(params NinjectModule[] modules)
        {
            if (modules == null)
            {
                return;
            }
            foreach (var module in modules)
            {
                if (module == null)
                {
                    continue;
                }
                module.Kernel = this;
                module.Load();
            }
        }

        public T Get<T>()
        {
            return (T)Get(typeof(T));
        }

        public object Get(Type service)
        {
            object instance = TryGet(service);
            if (instance == null)
            {
                throw new ActivationException("No binding for " + Describe(service) +
                    " and it is not a concrete class that can bind to itself.");
            }
            return instance;
        }

        public T TryGet<T>()
        {
            object instance = TryGet(typeof(T));
            return instance == null ? default(T) : (T)instance;
        }

        public object TryGet(Type service)
        {
            if (service == null)
            {
                throw new ArgumentNullException("service");
            }
            CheckNotDisposed();
            return Create(service, new List<Type>());
        }

        public bool CanResolve(Type service)
        {
            if (service == null)
            {
                throw new ArgumentNullException("service");
            }
            CheckNotDisposed();
            return CanResolve(service, new HashSet<Type>());
        }

        public void Inject(object instance)
        {
            if (instance == null)
            {
                throw new ArgumentNullException("instance");
            }
            CheckNotDisposed();
            InjectProperties(instance, new List<Type> { instance.GetType() });
        }

        public void Dispose()
        {
            // Transient objects are not owned by the kernel, so there is nothing else to release.
            disposed = true;
        }

        internal static bool IsSelfBindable(Type type)
        {
            return type.IsClass
                && !type.IsAbstract
                && !type.IsArray
                && !type.ContainsGenericParameters
                && type != typeof(string)
                && !typeof(Delegate).IsAssignableFrom(type);
        }

        private Type ImplementationFor(Type service)
        {
            Binding binding;
            if (bindings.TryGetValue(service, out binding))
            {
                return binding.Implementation;
            }
            return IsSelfBindable(service) ? service : null;
        }

        private bool CanResolve(Type service, HashSet<Type> inProgress)
        {
            Type implementation = ImplementationFor(service);
            if (implementation == null || inProgress.Contains(implementation))
            {
                return false;
            }
            inProgress.Add(implementation);
            try
            {
                return SelectConstructor(implementation, inProgress) != null;
            }
            finally
            {
                inProgress.Remove(implementation);
            }
        }

        /// <summary>The public constructor with the most parameters that can all be resolved (or have defaults).</summary>
        private ConstructorInfo SelectConstructor(Type implementation, HashSet<Type> inProgress)
        {
            var constructors = implementation.GetConstructors(BindingFlags.Public | BindingFlags.Instance)
                .OrderByDescending(c => c.GetParameters().Length);
            foreach (var constructor in constructors)
            {
                bool satisfiable = constructor.GetParameters()
                    .All(p => p.HasDefaultValue || CanResolve(p.ParameterType, inProgress));
                if (satisfiable)
                {
                    return constructor;
                }
            }
            return null;
        }

        private object Create(Type service, List<Type> path)
        {
            Binding binding;
            bindings.TryGetValue(service, out binding);
            Type implementation = binding != null ? binding.Implementation : (IsSelfBindable(service) ? service : null);
            if (implementation == null)
            {
                return null;
            }
            if (path.Contains(implementation))
            {
                throw new ActivationException("Cyclical dependency: " +
                    string.Join(" -> ", path.Concat(new[] { implementation }).Select(Describe)));
            }

            path.Add(implementation);
            try
            {
                // The choice does not depend on who asked, so it is cached until the bindings change;
                // a dependency that leads back into the path is reported as a cycle below.
                ConstructorInfo constructor = constructorCache.GetOrAdd(
                    implementation, t => SelectConstructor(t, new HashSet<Type> { t }));
                if (constructor == null)
                {
                    throw new ActivationException("None of the public constructors of " + Describe(implementation) +
                        " has parameters that can all be resolved.");
                }

                object[] arguments = constructor.GetParameters()
                    .Select(p => ResolveParameter(p, path))
                    .ToArray();
                object instance = InvokeUnwrapped(() => constructor.Invoke(arguments));

                if (binding != null)
                {
                    foreach (var pair in binding.PropertyValues)
                    {
                        SetPropertyValue(instance, pair.Key, pair.Value);
                    }
                }
                InjectProperties(instance, path);

                var activated = Activated;
                if (activated != null)
                {
                    activated(instance);
                }
                return instance;
            }
            finally
            {
                path.RemoveAt(path.Count - 1);
            }
        }

        private object ResolveParameter(ParameterInfo parameter, List<Type> path)
        {
            if (CanResolve(parameter.ParameterType, new HashSet<Type>()))
            {
                return Create(parameter.ParameterType, path);
            }
            return parameter.DefaultValue;
        }

        private void InjectProperties(object instance, List<Type> path)
        {
            foreach (var property in GetInjectableProperties(instance.GetType()))
            {
                object value = Create(property.PropertyType, path);
                if (value == null)
                {
                    throw new ActivationException("Cannot resolve " + Describe(property.PropertyType) + " for the [Inject] property " +
                        Describe(instance.GetType()) + "." + property.Name + ".");
                }
                InvokeUnwrapped(() => { property.SetValue(instance, value, null); return null; });
            }
        }

        private static PropertyInfo[] GetInjectableProperties(Type type)
        {
            return injectableProperties.GetOrAdd(type, t => t
                .GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.GetSetMethod() != null
                    && p.GetIndexParameters().Length == 0
                    && Attribute.IsDefined(p, typeof(InjectAttribute), true))
                .GroupBy(p => p.Name)
                .Select(g => g.First())
                .ToArray());
        }

        private static void SetPropertyValue(object instance, string name, object value)
        {
            PropertyInfo property = instance.GetType()
                .GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .FirstOrDefault(p => p.Name == name && p.GetSetMethod() != null && p.GetIndexParameters().Length == 0);
            if (property == null)
            {
                throw new ActivationException(Describe(instance.GetType()) + " has no public settable property '" + name +
                    "' for WithPropertyValue.");
            }
            InvokeUnwrapped(() => { property.SetValue(instance, value, null); return null; });
        }

        /// <summary>Rethrows the exception of a constructor or setter itself rather than the reflection wrapper.</summary>
        private static object InvokeUnwrapped(Func<object> call)
        {
            try
            {
                return call();
            }
            catch (TargetInvocationException e)
            {
                if (e.InnerException == null)
                {
                    throw;
                }
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        private static string Describe(Type type)
        {
            return type.FullName ?? type.Name;
        }

        private void CheckNotDisposed()
        {
            if (disposed)
            {
                throw new ObjectDisposedException(GetType().Name);
            }
        }
    }
}

namespace Ninject.Modules
{
    /// <summary>A group of bindings loaded into a kernel with <see cref="IKernel.Load"/>.</summary>
    public abstract class NinjectModule
    {
        public IKernel Kernel { get; internal set; }

        public abstract void Load();

        protected IBindingToSyntax<T> Bind<T>()
        {
            if (Kernel == null)
            {
                throw new InvalidOperationException("The module is not loaded into a kernel.");
            }
            return Kernel.Bind<T>();
        }
    }
}
