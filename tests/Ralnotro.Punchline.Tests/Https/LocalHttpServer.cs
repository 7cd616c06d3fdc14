/*
 * Starts an HttpListener on a loopback URL whose port FreePort found, plus a background thread
 * that accepts requests one by one. Each request goes to the handler on a thread-pool thread, and
 * the response is closed afterwards. Dispose closes the listener, which ends the accept loop.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Ralnotro.Punchline.Tests.Https
{
    /// <summary>
    /// HttpListener on 127.0.0.1 at a free port; each request is handed to the handler on its own
    /// thread, the handler writes the response.
    /// </summary>
    public sealed class LocalHttpServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly Action<HttpListenerContext> handler;

        public LocalHttpServer(Action<HttpListenerContext> handler)
        {
            this.handler = handler;
            // HttpListener prefixes must end with '/', and the URL keeps it for callers that
            // append a path.
            Url = string.Format("http://127.0.0.1:{0}/", FreePort());
            listener.Prefixes.Add(Url);
            listener.Start();
            new Thread(Loop) { IsBackground = true }.Start();
        }

        public string Url { get; private set; }

        /// <summary>A port free on 127.0.0.1 just now.</summary>
        public static int FreePort()
        {
            // Port 0 lets the system pick an unused port; the probe is stopped so HttpListener can
            // bind that port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        private void Loop()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    // GetContext blocks until a request arrives and throws once the listener is
                    // closed, which ends the loop.
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                ThreadPool.QueueUserWorkItem(_ =>
                {
                    try
                    {
                        handler(context);
                        // Close sends whatever the handler set, such as a 404 status with no body;
                        // when the handler throws, Close is not reached and the exception is
                        // swallowed.
                        context.Response.Close();
                    }
                    catch (Exception)
                    {
                    }
                });
            }
        }

        public void Dispose()
        {
            listener.Close();
        }
    }
}
