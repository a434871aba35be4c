namespace LANDETRO.WebMonitor.UI.Common.Interceptors
{
    /// <summary>
    /// Holds whether service calls are profiled; the container sets it from the ProfileQueries
    /// setting when the bindings are made (see NinjectMVC3.RegisterServices).
    /// </summary>
    public class ProfilingInterceptor
    {
        public bool IsProfilingEnabled { get; set; }
    }
}
