/*
 * Serves the files under one root folder over an HttpListener. StartServer creates and starts a
 * listener once and hands it to a background loop. The loop accepts requests and answers each one
 * on its own task. Serve maps the URL path into the root and answers 404 when the path lies
 * outside the root or the file is missing. It answers a single Range with a start byte with 206
 * and Content-Range, and any other request with the whole file; HEAD gets only the headers.
 * StopServer clears the shared listener field before closing it, so the exception filters can tell
 * a stop from other failures.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace GalriRa.DataAccess.Mp4.SeekableStream
{
    /// <summary>
    /// Serves the files below a root folder over HTTP, answering HEAD with the length and GET with
    /// the requested byte range, which is what SeekableHttpStreamClient asks for.
    /// </summary>
    public class SeekableHttpStreamServer : ISeekableHttpStreamServer
    {
        private readonly string m_rootFolder;
        private readonly string m_prefix;
        private HttpListener? m_listener;

        public SeekableHttpStreamServer(string rootFolder, int port, string ipAddress = "*")
        {
            if (string.IsNullOrWhiteSpace(rootFolder)) throw new ArgumentException("Must not be empty.", nameof(rootFolder));

            // Full path with exactly one trailing separator, so the prefix test in Serve only
            // matches entries inside the folder: root "C:\media" becomes "C:\media\", and
            // "C:\media2\x" does not start with it.
            m_rootFolder = Path.TrimEndingDirectorySeparator(Path.GetFullPath(rootFolder)) + Path.DirectorySeparatorChar;
            // With the default "*", the prefix matches any host name on the port.
            m_prefix = $"http://{ipAddress}:{port}/";
        }

        public void StartServer()
        {
            // A second call while running does nothing; after StopServer the field is null again,
            // so a later call starts a fresh listener.
            if (m_listener is not null)
            {
                return;
            }

            m_listener = new HttpListener();
            m_listener.Prefixes.Add(m_prefix);
            m_listener.Start();

            // The loop gets its own reference, so clearing or replacing the field later does not
            // change which listener it polls.
            var listener = m_listener;
            _ = Task.Run(() => ListenAsync(listener));
        }

        public void StopServer()
        {
            // The field is cleared before Close, so Serve's exception filter already sees null
            // while the listener shuts down.
            var listener = m_listener;
            m_listener = null;
            listener?.Close();
        }

        public void Dispose()
        {
            StopServer();
            GC.SuppressFinalize(this);
        }

        private async Task ListenAsync(HttpListener listener)
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    // Closing the listener makes the pending GetContextAsync throw; the filter
                    // turns only that case into a normal exit.
                    context = await listener.GetContextAsync().ConfigureAwait(false);
                }
                catch (Exception) when (!listener.IsListening)
                {
                    return;
                }

                // Each request runs on its own task, so a long download does not hold up accepting
                // the next request.
                _ = Task.Run(() => Serve(context));
            }
        }

        private void Serve(HttpListenerContext context)
        {
            var response = context.Response;
            try
            {
                // The leading slash is stripped because Path.Combine discards the root when its
                // second argument is rooted; escapes are undone ("/clip%20a.mp4" becomes "clip
                // a.mp4"), and GetFullPath resolves ".." segments before the prefix test.
                var path = Path.GetFullPath(Path.Combine(m_rootFolder, Uri.UnescapeDataString(context.Request.Url!.AbsolutePath.TrimStart('/'))));
                // A path that resolves above the root fails the ordinal prefix test and gets the
                // same 404 as a missing file.
                if (!path.StartsWith(m_rootFolder, StringComparison.Ordinal) || !File.Exists(path))
                {
                    response.StatusCode = (int)HttpStatusCode.NotFound;
                    return;
                }

                using var file = File.OpenRead(path);
                long start = 0;
                // Inclusive last byte index; an empty file gives -1, which later yields a content
                // length of 0.
                var end = file.Length - 1;

                // Only a single range with a start byte is honoured; a missing or unparsable
                // header, several ranges, or a suffix range such as "bytes=-500" (no From) fall
                // through to a full 200 response.
                if (RangeHeaderValue.TryParse(context.Request.Headers["Range"], out var range) && range.Ranges.Count == 1 && range.Ranges.First().From is long from)
                {
                    // A start at or past the end gets 416 with the "*" form of Content-Range,
                    // which reports only the total length.
                    if (from >= file.Length)
                    {
                        response.StatusCode = (int)HttpStatusCode.RequestedRangeNotSatisfiable;
                        response.AddHeader("Content-Range", $"bytes */{file.Length}");
                        return;
                    }

                    start = from;
                    // An open range such as "bytes=900-" keeps the file end, and a To past the end
                    // is clamped: for a 1000-byte file, "bytes=900-2000" serves bytes 900-999.
                    end = Math.Min(range.Ranges.First().To ?? end, end);
                    response.StatusCode = (int)HttpStatusCode.PartialContent;
                    response.AddHeader("Content-Range", $"bytes {start}-{end}/{file.Length}");
                }

                response.AddHeader("Accept-Ranges", "bytes");
                // Both bounds are inclusive, hence the +1; without a range this equals the file
                // length.
                response.ContentLength64 = end - start + 1;
                // For HEAD the client learns the length and range support from the headers alone,
                // with no body sent.
                if (context.Request.HttpMethod == "HEAD")
                {
                    return;
                }

                file.Seek(start, SeekOrigin.Begin);
                var buffer = new byte[81920];
                // Copies in 80 KB chunks and never asks for more than remains, so a range stops
                // exactly at its end byte.
                for (var remaining = response.ContentLength64; remaining > 0;)
                {
                    var read = file.Read(buffer, 0, (int)Math.Min(buffer.Length, remaining));
                    // A zero read means end of file, so the loop stops rather than spinning when
                    // fewer bytes are left than the promised length.
                    if (read == 0)
                    {
                        break;
                    }

                    response.OutputStream.Write(buffer, 0, read);
                    remaining -= read;
                }
            }
            catch (Exception) when (m_listener is null)
            {
                // The server stopped while answering.
            }
            finally
            {
                // Runs on every path, including the 404 and 416 early returns, so the status and
                // headers are always sent and the response is ended.
                response.Close();
            }
        }
    }
}
