/*
 * Sets up Ninject dependency injection for the MVC application. The assembly-level WebActivator
 * attributes call Start before the application starts and Stop when it shuts down. Start registers
 * two HTTP modules and hands CreateKernel to the shared Bootstrapper, which builds a
 * StandardKernel filled by RegisterServices. Stop shuts down that same bootstrapper.
 */
using System.Web;

using Microsoft.Web.Infrastructure.DynamicModuleHelper;

using Ninject;
using Ninject.Web.Mvc;
using Ninject.Modules;
using LANDETRO.WebMonitor.UI.Services.DataProvider;
using LANDETRO.WebMonitor.UI.Services;
using LANDETRO.WebMonitor.UI.Common.Interceptors;
using LANDETRO.WebMonitor.UI.Helpers;

[assembly: WebActivator.PreApplicationStartMethod(typeof(LANDETRO.WebMonitor.UI.App_Start.NinjectMVC3), "Start")]
[assembly: WebActivator.ApplicationShutdownMethodAttribute(typeof(LANDETRO.WebMonitor.UI.App_Start.NinjectMVC3), "Stop")]

namespace LANDETRO.WebMonitor.UI.App_Start
{
    public static class NinjectMVC3 
    {
        /// <summary>
        /// Start and Stop share this one bootstrapper, so Stop shuts down the kernel that Start
        /// created.
        /// </summary>
        private static readonly Bootstrapper bootstrapper = new Bootstrapper();

        /// <summary>
        /// Starts the application
        /// </summary>
        public static void Start() 
        {
            // OnePerRequestModule lets Ninject release request-scoped objects when each request
            // ends.
            DynamicModuleUtility.RegisterModule(typeof(OnePerRequestModule));
            DynamicModuleUtility.RegisterModule(typeof(HttpApplicationInitializationModule));
            // CreateKernel is passed as a delegate, and the bootstrapper calls it itself, so
            // building the kernel and registering services both happen inside Initialize.
            bootstrapper.Initialize(CreateKernel);
        }
        
        /// <summary>
        /// Stops the application.
        /// </summary>
        public static void Stop()
        {
            bootstrapper.ShutDown();
        }
        
        /// <summary>
        /// Creates the kernel that will manage your application.
        /// </summary>
        /// <returns>The created kernel.</returns>
        private static Ninject.IKernel CreateKernel()
        {
            var kernel = new Ninject.StandardKernel();
            RegisterServices(kernel);
            return kernel;
        }

        /// <summary>
        /// Load your modules or register your services here!
        /// </summary>
        /// <param name="kernel">The kernel.</param>
        private static void RegisterServices(Ninject.IKernel kernel)
        {
            // Profiler.IsEnabled is read once, when this binding is made at kernel creation. Every
            // ProfilingInterceptor then gets that startup value, and a later change to the
            // profiler flag does not reach new interceptors.
            kernel.Bind<ProfilingInterceptor>().ToSelf()
                .WithPropertyValue("IsProfilingEnabled", Profiler.IsEnabled);

            // Self-bindings with no scope are transient: each resolution of one of these concrete
            // types creates a new instance, with its constructor dependencies resolved from this
            // kernel.
            kernel.Bind<DashboardOverviewPageDataProvider>().ToSelf();
            kernel.Bind<DashboardActivityPageDataProvider>().ToSelf();
            kernel.Bind<DashboardBandwidthPageDataProvider>().ToSelf();
            kernel.Bind<DashboardRealTimeTrafficPageDataProvider>().ToSelf();

            kernel.Bind<PolicySettingsService>().ToSelf();
            kernel.Bind<NetworkService>().ToSelf();
            kernel.Bind<LicensingService>().ToSelf();
            kernel.Bind<GeneralSettingsService>().ToSelf();
            kernel.Bind<AutoUpdateSettingsService>().ToSelf();
            kernel.Bind<ReportSettingsService>().ToSelf();
            kernel.Bind<EngineStatusService>().ToSelf();
            kernel.Bind<ProxySettingsService>().ToSelf();
            kernel.Bind<QuarantineService>().ToSelf();
            kernel.Bind<AlertingSettingsService>().ToSelf();
            kernel.Bind<WebBrowsingService>().ToSelf();
            kernel.Bind<DashboardSearchTermsDataProvider>().ToSelf();
            kernel.Bind<StartupTasksAlertService>().ToSelf();
            kernel.Bind<AuthorizationService>().ToSelf();
            kernel.Bind<AuthorizationSettingsService>().ToSelf();
            kernel.Bind<ProductStatusService>().ToSelf();
            kernel.Bind<CallHomeService>().ToSelf();
            kernel.Bind<LoggingSettingsService>().ToSelf();

        }        
    }
}
