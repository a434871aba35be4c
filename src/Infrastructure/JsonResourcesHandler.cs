/*
 * HTTP handler that writes a JavaScript snippet setting cultureName and registering, through
 * Globalize, every ScriptResources string for the current thread culture as a messages object.
 * Keys come from the invariant resource set. Each value has double quotes turned into single
 * quotes and whitespace runs collapsed, so that it fits inside one quoted literal.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;
using System.Resources;

namespace LANDETRO.WebMonitor.UI.Infrastructure
{
  public class JsonResourcesHandler : IHttpHandler
  {
    /// <summary>
    /// The handler keeps no per-request fields, so a single instance can serve many requests.
    /// </summary>
    public bool IsReusable { get { return true; } }
    public void ProcessRequest(HttpContext context)
    {
      var curCulture = Thread.CurrentThread.CurrentCulture;
      string culture = curCulture.ToString();

      context.Response.ContentType = "application/x-javascript";

      // Disposing the writer flushes the buffered script to the response stream.
      using (StreamWriter w = new StreamWriter(context.Response.OutputStream))
      {
        w.Write("var cultureName = \"" + culture + "\";");

        w.Write("Globalize.culture(\"" + culture + "\"); Globalize.addCultureInfo( \"" + culture + "\", { messages: {");

        // The neutral resource set lists every key; each value is looked up for CurrentCulture,
        // which falls back to parent cultures, so missing translations still yield a value.
        ResourceSet resourceSet = Resources.ScriptResources.ResourceManager.GetResourceSet(CultureInfo.InvariantCulture, true, true);

        foreach (System.Collections.DictionaryEntry entry in resourceSet)
        {
          var key = entry.Key;
          // Replacing double quotes keeps a value from ending its literal early; for example, Say
          // "hi" becomes Say 'hi'.
          string val = Resources.ScriptResources.ResourceManager.GetObject(key.ToString(), CultureInfo.CurrentCulture).ToString().Replace("\"", "'");
          // Line breaks and tabs become single spaces, because a raw line break inside a
          // JavaScript string literal would not parse.
          val = Regex.Replace(val, @"\s+", " ");
          // Every entry ends with a comma, including the last one.
          w.Write(string.Format("\"{0}\":\"{1}\",", key, val));
        }

        // Closes the messages object, the culture info object and the addCultureInfo call.
        w.Write("}});");
      }
    }
  }
}
