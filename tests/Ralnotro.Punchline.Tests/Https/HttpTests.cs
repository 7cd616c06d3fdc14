/*
 * Checks that Http.Get gives up when its syncEvent wait handle is signalled. The server holds the
 * request open, the token's wait handle is signalled after 300 ms, and the call must end in a
 * WebException with status RequestCanceled. Reply writes a UTF-8 body with its length set.
 */
using System.Net;
using System.Text;
using System.Threading;
using Ralnotro.Lannemex.Punchline.Https;
using Xunit;

namespace Ralnotro.Punchline.Tests.Https
{
    public class HttpTests
    {
        private static void Reply(HttpListenerContext context, string text)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
        }

        [Fact]
        public void SignallingTheWaitHandleCancelsTheRequest()
        {
            var release = new ManualResetEvent(false);
            using (var server = new LocalHttpServer(c =>
            {
                // Holds the response until release is set, for at most ten seconds, so the request
                // is still pending when the handle is signalled.
                release.WaitOne(10000);
                Reply(c, "late");
            }))
            using (var cts = new CancellationTokenSource())
            {
                cts.CancelAfter(300);
                WebHeaderCollection responseHeaders = null;

                var ex = Assert.Throws<WebException>(() => Http.Get(server.Url, ref responseHeaders, syncEvent: cts.Token.WaitHandle));

                Assert.Equal(WebExceptionStatus.RequestCanceled, ex.Status);
                // Releasing the handler lets its pool thread finish before the server is disposed.
                release.Set();
            }
        }
    }
}
