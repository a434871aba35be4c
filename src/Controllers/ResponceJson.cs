namespace LANDETRO.WebMonitor.UI.Controllers
{
    /// <summary>
    /// The JSON answer of a request made from a block page: the message to show.
    /// </summary>
    public class ResponceJson<T>
    {
        public ResponceJson(T message)
        {
            Message = message;
        }

        public T Message { get; set; }
    }
}
