namespace LANDETRO.WebMonitor.UI.Infrastructure
{
    /// <summary>
    /// A value handed to the client as JSON under "Data" (e.g. the URL to go to after a save).
    /// </summary>
    public class JsonNetResult<T>
    {
        public JsonNetResult(T data)
        {
            Data = data;
        }

        public T Data { get; set; }
    }

    /// <summary>
    /// The rows of a grid handed to the client as JSON under "Data".
    /// </summary>
    public class JsonGridResult<T>
    {
        public JsonGridResult(T data)
        {
            Data = data;
        }

        public T Data { get; set; }
    }
}
