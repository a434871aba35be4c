/*
 * Holds one shared static TraceSource named WebMon.UI, whose default level passes warnings and
 * more severe events.
 */
using System.Diagnostics;

namespace LANDETRO.WebMonitor.UI.Infrastructure
{
  public class Log
  {
    private static TraceSource traceSource = new TraceSource("WebMon.UI", SourceLevels.Warning);
    public static TraceSource Trace { get { return traceSource;} }
  }
}
