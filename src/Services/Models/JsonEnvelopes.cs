namespace LANDETRO.WebMonitor.UI.Services.Models
{
    /// <summary>
    /// JSON answer of a settings form sent by script: it was saved; Data is what the page goes on
    /// with (the URL to reload, or a "true" flag).
    /// </summary>
    public class Success<T>
    {
        public Success(T data)
        {
            Data = data;
        }

        public bool IsSuccess { get { return true; } }
        public T Data { get; private set; }
    }

    /// <summary>
    /// JSON answer of a settings form sent by script: it was refused; Data is what the page shows
    /// instead (the form rendered again with its errors, or a "false" flag).
    /// </summary>
    public class Fail<T>
    {
        public Fail(T data)
        {
            Data = data;
        }

        public bool IsSuccess { get { return false; } }
        public T Data { get; private set; }
    }

    /// <summary>
    /// A success with a message to show.
    /// </summary>
    public class Success<T1, T2> : Success<T1>
    {
        public Success(T1 data, T2 message) : base(data)
        {
            Message = message;
        }

        public T2 Message { get; private set; }
    }

    /// <summary>
    /// A failure with a message to show.
    /// </summary>
    public class Fail<T1, T2> : Fail<T1>
    {
        public Fail(T1 data, T2 message) : base(data)
        {
            Message = message;
        }

        public T2 Message { get; private set; }
    }
}
