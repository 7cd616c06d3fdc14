/*
 * Wraps HttpWebRequest for synchronous calls: GET and form POST that return the body as a string,
 * a call that returns the raw response, and a file download. Each path builds its request in
 * CreateRequest, may watch a WaitHandle through Cancellation, and then sends any body and fetches
 * the response in GetResponse. GetResponse logs the call and its status code, or logs and rethrows
 * a WebException. Send keeps the cancellation registration until the body has been read, while Req
 * releases it as soon as the response arrives.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace Ralnotro.Lannemex.Punchline.Https
{
    /// <summary>
    /// Every server call goes through here. Timeouts of Get, Post and Req are in seconds, the one of
    /// DownloadFile in milliseconds. Signalling syncEvent aborts the request in flight, which
    /// surfaces as a WebException with Status RequestCanceled. Bodies are sent and read as UTF-8.
    /// </summary>
    public static class Http
    {
        private const string CATEGORY = "Http";
        private const string FORM_CONTENT_TYPE = "application/x-www-form-urlencoded";
        /// <summary>
        /// In seconds. CreateRequest multiplies it by 1000, so 100 becomes 100000 ms for both
        /// Timeout and ReadWriteTimeout; DownloadFile does the multiplication itself because it
        /// sets milliseconds directly.
        /// </summary>
        private const int DEFAULT_TIMEOUT = 100;

        /// <summary>
        /// This overload also returns the response headers; its parameter order puts syncEvent
        /// before requestHeaders, unlike the other Get.
        /// </summary>
        public static string Get(string url, ref WebHeaderCollection responseHeaders, int timeout = DEFAULT_TIMEOUT, WaitHandle syncEvent = null, WebHeaderCollection requestHeaders = null)
        {
            return Send(url, HttpMethod.Get, null, timeout, requestHeaders, syncEvent, null, ref responseHeaders);
        }

        /// <summary>
        /// The local only receives the headers and is then discarded.
        /// </summary>
        public static string Get(string url, int timeout = DEFAULT_TIMEOUT, WebHeaderCollection requestHeaders = null, WaitHandle syncEvent = null)
        {
            WebHeaderCollection responseHeaders = null;
            return Send(url, HttpMethod.Get, null, timeout, requestHeaders, syncEvent, null, ref responseHeaders);
        }

        /// <summary>
        /// body is sent as application/x-www-form-urlencoded text.
        /// </summary>
        public static string Post(string url, string body, ref WebHeaderCollection responseHeaders, int timeout = DEFAULT_TIMEOUT, WaitHandle syncEvent = null, WebHeaderCollection requestHeaders = null)
        {
            // A null body becomes an empty byte array, so the request is still sent with
            // ContentLength 0.
            return Send(url, HttpMethod.Post, Encoding.UTF8.GetBytes(body ?? string.Empty), timeout, requestHeaders, syncEvent, FORM_CONTENT_TYPE, ref responseHeaders);
        }

        /// <summary>
        /// Returns the response itself (its ResponseUri is the final address after redirects when
        /// allowAutoRedirect is true); the caller reads and closes it.
        /// </summary>
        public static HttpWebResponse Req(string url, string method, byte[] data, int timeout, WebHeaderCollection requestHeaders, WaitHandle syncEvent, string contentType = null, string referer = null, bool allowAutoRedirect = true)
        {
            HttpWebRequest req = CreateRequest(url, method, timeout, requestHeaders, contentType, referer, allowAutoRedirect);
            // Disposed once the response arrives, so a signal while the caller reads the stream no
            // longer aborts the request.
            using (Cancellation(req, syncEvent))
            {
                return GetResponse(req, data);
            }
        }

        /// <summary>
        /// Writes the whole response to fileName, replacing what it held.
        /// </summary>
        public static void DownloadFile(string url, string fileName, int timeout = DEFAULT_TIMEOUT * 1000)
        {
            // Passing 0 skips the seconds-based setting in CreateRequest; the next two lines apply
            // the millisecond value directly, for example the default 100000 is 100 seconds. This
            // path has no cancellation handle.
            HttpWebRequest req = CreateRequest(url, HttpMethod.Get, 0, null, null, null, true);
            req.Timeout = timeout;
            req.ReadWriteTimeout = timeout;
            using (HttpWebResponse rsp = GetResponse(req, null))
            using (Stream stream = rsp.GetResponseStream())
            using (FileStream fs = new FileStream(fileName, FileMode.Create, FileAccess.Write))
            {
                stream.CopyTo(fs);
                // fs.Length after the copy is the number of bytes written.
                HttpLogger.D(CATEGORY, "Downloaded {0} bytes to {1}", fs.Length, fileName);
            }
        }

        private static string Send(string url, string method, byte[] data, int timeout, WebHeaderCollection requestHeaders, WaitHandle syncEvent, string contentType, ref WebHeaderCollection responseHeaders)
        {
            HttpWebRequest req = CreateRequest(url, method, timeout, requestHeaders, contentType, null, true);
            // The registration lasts until the body is read, so a cancel also stops a slow read.
            using (Cancellation(req, syncEvent))
            using (HttpWebResponse rsp = GetResponse(req, data))
            using (StreamReader reader = new StreamReader(rsp.GetResponseStream(), Encoding.UTF8))
            {
                // Assigned before the body is read, so the caller still has the headers if
                // ReadToEnd throws.
                responseHeaders = rsp.Headers;
                string result = reader.ReadToEnd();
                HttpLogger.T(CATEGORY, "Response: {0}", result);
                return result;
            }
        }

        private static HttpWebRequest CreateRequest(string url, string method, int timeout, WebHeaderCollection requestHeaders, string contentType, string referer, bool allowAutoRedirect)
        {
            HttpWebRequest req = (HttpWebRequest)WebRequest.Create(url);
            req.Method = method;
            // Zero or negative keeps the framework's own timeouts; DownloadFile relies on this by
            // passing 0.
            if (timeout > 0)
            {
                req.Timeout = timeout * 1000;
                req.ReadWriteTimeout = timeout * 1000;
            }
            req.AllowAutoRedirect = allowAutoRedirect;
            if (requestHeaders != null)
            {
                // Copies each key through the indexer, so a key set twice ends with the last
                // value.
                foreach (string key in requestHeaders.AllKeys)
                {
                    req.Headers[key] = requestHeaders[key];
                }
            }
            if (contentType != null)
            {
                req.ContentType = contentType;
            }
            if (referer != null)
            {
                req.Referer = referer;
            }
            return req;
        }

        private static HttpWebResponse GetResponse(HttpWebRequest req, byte[] data)
        {
            HttpLogger.D(CATEGORY, "{0} {1}", req.Method, req.RequestUri);
            try
            {
                // A GET passes null and opens no request stream. ContentLength is set before
                // GetRequestStream because HttpWebRequest no longer accepts it once the request
                // has started.
                if (data != null)
                {
                    req.ContentLength = data.Length;
                    using (Stream stream = req.GetRequestStream())
                    {
                        stream.Write(data, 0, data.Length);
                    }
                }
                // An error status such as 404 or 500 makes GetResponse throw a WebException, so
                // that case reaches the catch below instead of this log line.
                HttpWebResponse rsp = (HttpWebResponse)req.GetResponse();
                HttpLogger.D(CATEGORY, "{0} {1}: {2}", req.Method, req.RequestUri, (int)rsp.StatusCode);
                return rsp;
            }
            catch (WebException ex)
            {
                // Only WebException is logged here; other exceptions pass through without logging.
                // The bare throw keeps the original stack trace.
                HttpLogger.E(CATEGORY, "{0} {1}: {2} {3}", req.Method, req.RequestUri, ex.Status, ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Aborts req when syncEvent is signalled (at once if it already is); dispose to stop
        /// watching.
        /// </summary>
        private static IDisposable Cancellation(HttpWebRequest req, WaitHandle syncEvent)
        {
            // With no handle there is nothing to watch; a using over null is allowed and disposes
            // nothing.
            if (syncEvent == null)
            {
                return null;
            }
            if (syncEvent.WaitOne(0))
            {
                req.Abort();
            }
            // executeOnlyOnce is true and the timeout infinite, so the callback runs at most once
            // and only on a signal, on a pool thread while the request may still be in flight.
            RegisteredWaitHandle registration = ThreadPool.RegisterWaitForSingleObject(syncEvent, (state, timedOut) => req.Abort(), null, Timeout.Infinite, true);
            return new Unregister(registration);
        }

        /// <summary>
        /// Ties unregistering to a using block. Unregister(null) does not wait, so a callback that
        /// is already running may still finish.
        /// </summary>
        private class Unregister : IDisposable
        {
            private readonly RegisteredWaitHandle registration;

            public Unregister(RegisteredWaitHandle registration)
            {
                this.registration = registration;
            }

            public void Dispose()
            {
                registration.Unregister(null);
            }
        }
    }
}
