using System;

namespace LANDETRO.WebMonitor.UI.Services
{
    /// <summary>
    /// The gateway refused a change to its filter rules.
    /// </summary>
    public class FilterRulesException : Exception
    {
        public FilterRulesException(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// The gateway refused a change to the rules of its remote agents.
    /// </summary>
    public class RemoteRulesException : Exception
    {
        public RemoteRulesException(string message) : base(message)
        {
        }
    }
}
