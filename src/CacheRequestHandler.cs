/*
 * Intercepts POST requests whose form has a key containing ISAServerUniqueID and answers them from
 * a file in the scanning directory read from the registry. Each request field is named as the
 * marker plus a suffix such as CachedFileName or ContentType. When the Cache field is YES, the
 * file is deleted and the browser is sent back one page. Otherwise an existing file under the
 * directory is streamed in 80000-byte chunks with the posted headers and then passed to
 * DeleteCachedFile. File names and the content type pass through Decode, and each path is checked
 * with IsInsideFolder before it is read or deleted.
 */
extern alias webpages;
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Web;
using webpages::System.Web.Helpers;
using LANDETRO.WebMonitor.UI.Helpers;
using LANDETRO.WebMonitor.UI.Services;

namespace LANDETRO.WebMonitor.UI
{
    public class CacheRequestHandler
    {
         /// <summary>
         /// The marker is matched as a substring of form keys and also prefixes every field name
         /// read by GetFormKeyValue.
         /// </summary>
         internal const string ISAServerUniqueID = "12031974-DAFA-FADA-DAFA-123456789001GateWayXWM4X1";

        public static void IfDownloadServeFromCache(HttpContext context)
        {
            
            // Only POST requests are inspected, and only those with a marker key are handled.
            if (context.Request.HttpMethod.Equals("POST", StringComparison.InvariantCultureIgnoreCase) && IsCachedFileRequest(context))
            {
                HandleCachedFileDownload(context);
            }
        }

        private static bool IsCachedFileRequest(HttpContext context)
        {
            bool isCachedFileRequest = false;
            // Validation.Unvalidated reads the form without triggering ASP.NET request validation.
            // Null keys, which come from unnamed form entries, are skipped.
            foreach (var key in Validation.Unvalidated(context.Request).Form.AllKeys)
            {
                if (key != null && key.Contains(ISAServerUniqueID))
                {
                    isCachedFileRequest = true;
                    break;
                }
            }

            return isCachedFileRequest;
        }

        private static void HandleCachedFileDownload(HttpContext context)
        {
            try
            {
                // Headers are cleared and expiry is set to the past before any body is written, so
                // each branch below sets its own content type and headers.
                context.Response.ClearHeaders();
                context.Response.StatusCode = 200;
                context.Response.Expires = 0;
                context.Response.ExpiresAbsolute = DateTime.MinValue;

                // Every field is read up front. Each getter falls back to an empty string, or a
                // default content type, because GetFormKeyValue throws when a field is missing.
                var path = GetProcFolderPath();
                var contentType = GetContentType(context);
                var url = GetUrl(context);
                var fileName = GetChachedFileName(context);
                var contentDisposition = GetContentDisposition(context);
                var contentEncoding = GetContentEncoding(context);

                Stream readStream = null;

                // If the file name is empty, Combine returns the directory itself, which
                // File.Exists rejects, so the request ends in the expired-message branch.
                var physFilename = System.IO.Path.Combine(path, fileName);

                // For Cache=YES the file is removed if it lies inside the folder, and a script
                // sends the browser back one history entry.
                if (IsNoCacheDownload(context))
                {
                    context.Response.ContentType = "text/html";
                    if (IsInsideFolder(path, physFilename) && File.Exists(physFilename))
                        File.Delete(physFilename);
                    context.Response.Write("<html><body><script language='JavaScript'>history.go(-1);</script></body></html>");
                    context.Response.Flush();
                    context.Response.End();
                }
                else
                {
                    if (IsInsideFolder(path, physFilename) && File.Exists(physFilename))
                    {
                        // Decode turns "%2f" into "/", so "application%2fpdf" becomes
                        // "application/pdf".
                        context.Response.ContentType = Decode(contentType);
                        // set headers
                        context.Response.AddHeader("content-disposition",
                                                   contentDisposition);

                        // The encoding header is added only when a value was posted.
                        if (!string.IsNullOrEmpty(contentEncoding))
                            context.Response.AddHeader("content-encoding", contentEncoding);

                        // Buffer to read 80000 bytes in chunk:
                        var buffer = new Byte[80000];

                        // Total bytes to read:
                        long lngDataToRead;
                        // Each pass reads up to 80000 bytes, writes and flushes them, then
                        // subtracts the count; a 200000-byte file goes out as 80000, 80000 and
                        // 40000. The loop stops early if the client disconnects.
                        try
                        {
                            // Open the file.
                            readStream = new FileStream(physFilename, FileMode.Open,
                                                                    FileAccess.Read, FileShare.Read);

                            // Total bytes to read:
                            lngDataToRead = readStream.Length;

                            // Set the content-length header
                            context.Response.AddHeader("content-length",
                                                       readStream.Length.ToString());

                            // Read the bytes.
                            while (lngDataToRead > 0)
                            {
                                // Verify that the client is connected.
                                if (context.Response.IsClientConnected)
                                {
                                    // Read the data in buffer.
                                    int i = readStream.Read(buffer, 0, 80000);

                                    // Write the data to the current output stream.
                                    context.Response.OutputStream.Write(buffer, 0, i);

                                    // Flush the data to the HTML output.
                                    context.Response.Flush();

                                    lngDataToRead = lngDataToRead - i;
                                }
                                else
                                {
                                    //prevent infinite loop if user disconnects
                                    break;
                                }
                            }
                            context.Response.End();
                        }
                        catch (Exception ex)
                        {
                            // Streaming errors go to trace under the WebMonWebLog category and are
                            // not rethrown.
                            Trace.WriteLine("Error: " + ex.Message, "WebMonWebLog");
                        }
                        finally
                        {
                            // The finally block runs after completion, disconnect or a logged
                            // error, so the stream is closed and the file is always handed to
                            // DeleteCachedFile.
                            if (readStream != null)
                            {
                                //Close the file.
                                readStream.Close();
                            }

                            // DeleteCachedFile receives the decoded file name, not physFilename.
                            var downloadCacheMaintanance = new DownloadCacheMaintainerService();
                            downloadCacheMaintanance.DeleteCachedFile(fileName);
                        }
                    }
                    else
                    {
                        // Reached when the file is missing, outside the folder, or named by an
                        // empty field. The plain-text reply includes the marker and the file name.
                        context.Response.ContentType = "text/plain";
                        Trace.WriteLine("Wrong or expired post request: " + physFilename, "WebMonWebLog");
                        context.Response.Write("Wrong or expired post request.\r\n" +
                           "Most likely your download was scanned long time ago and expired, " +
                           "please re-download it again.\r\n\r\n" +
                           "Information for support personnel:" + ISAServerUniqueID + "\r\n" +
                           fileName + "\r\n");
                        context.Response.Flush();
                        context.Response.Close();
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        private static string GetFormKeyValue(HttpContext context, string key)
        {
            // GetValues returns null for an absent name, so indexing throws and each caller's
            // catch supplies its fallback. Params also searches the query string, cookies and
            // server variables, not just the form.
            return context.Request.Params.GetValues(ISAServerUniqueID + key)[0];
        }

        private static string GetContentType(HttpContext context)
        {
            var contentType = string.Empty;
            try
            {
                contentType = GetFormKeyValue(context, "ContentType");
            }
            catch (Exception Ex)
            {
                // On failure the type becomes application/octet-stream, and the exception's source
                // and message are written to the response as HTML.
                contentType = "application/octet-stream";

                context.Response.ContentType = "text/html";
                context.Response.Write(Ex.Source + " " + Ex.Message);
                context.Response.Flush();
            }

            return contentType;
        }

        private static string GetUrl(HttpContext context)
        {
            try
            {
                return GetFormKeyValue(context, "Url");
            }
            catch
            {
                return string.Empty;
            }
        }

        private static string GetChachedFileName(HttpContext context)
        {
            try
            {
                return Decode(GetFormKeyValue(context, "CachedFileName"));
            }
            catch
            {
                return string.Empty;
            }
        }

        private static string GetOriginalFileName(HttpContext context)
        {
            try
            {
                return Decode(GetFormKeyValue(context, "OriginalFileName"));
            }
            catch
            {
                return string.Empty;
            }
        }

        private static string GetContentDisposition(HttpContext context)
        {
            try
            {
                return GetFormKeyValue(context, "ContentDisposition");
            }
            catch
            {
                return string.Empty;
            }
        }

        private static string GetContentEncoding(HttpContext context)
        {
            try
            {
                return GetFormKeyValue(context, "ContentEncoding");
            }
            catch
            {
                return string.Empty;
            }
        }

        private static bool IsNoCacheDownload(HttpContext context)
        {
            try
            {
                string cache = GetFormKeyValue(context, "Cache");
                // The comparison ignores case, so "yes" also counts; any other value or a missing
                // field means a normal download.
                if (String.Compare(cache, "YES", true) == 0)
                {
                    return true;
                }
                return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Both paths are resolved to absolute form, and the file must start with the folder plus a
        /// trailing separator, ignoring case. With folder C:\scan, C:\scan\a.bin passes but
        /// C:\scan2\a.bin fails. An empty folder means the current directory, and any exception
        /// gives false.
        /// </summary>
        private static bool IsInsideFolder(string folder, string filePath)
        {
            try
            {
                var baseFull = Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder);
                if (!baseFull.EndsWith(Path.DirectorySeparatorChar.ToString()))
                    baseFull += Path.DirectorySeparatorChar;
                var full = Path.GetFullPath(filePath);
                return full.StartsWith(baseFull, StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception)
            {
                return false;
            }
        }

        private static string GetProcFolderPath()
        {
            // Reads ScanningDirectory from the product registry key; a missing value becomes an
            // empty string.
            var path = RegistryHelper.GetValue<string>("SOFTWARE\\LANDETRO\\WebMonitor", "ScanningDirectory", (object value) => Convert.ToString(value));
            if (path == null)
            {
                path = string.Empty;
            }
            return path;
        }
        
        private static string Decode(string encodedUrl)
        {
            // Replacements are case-sensitive and run in order. Only lowercase "%2f" becomes "/",
            // and it must be handled before "%" is replaced, or it would turn into "-2f"; "x%20y"
            // becomes "x-20y".
            var builder = new StringBuilder(encodedUrl);
            builder.Replace("%2f", "/");
            
            builder.Replace("\n", "-");
            builder.Replace("%", "-");
            builder.Replace("<", "-");
            builder.Replace(";", "-");
            builder.Replace("&", "-");
            builder.Replace("?", "-");
            // ".." is replaced before ".\\" and "./", so "..\x" becomes "-\x".
            builder.Replace("..", "-");
            builder.Replace("!", "-");
            builder.Replace(".\\", "-");
            builder.Replace("./", "-");

            return builder.ToString();
        }
    }
}
