using System;
using System.IO;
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
        public void GetSendsHeadersAndHandsBackResponseHeaders()
        {
            using (var server = new LocalHttpServer(c =>
            {
                c.Response.AddHeader("quotaRemain", "99");
                Reply(c, c.Request.HttpMethod + " " + c.Request.Headers["apiKey"] + " " + c.Request.QueryString["format"]);
            }))
            {
                var requestHeaders = new WebHeaderCollection();
                requestHeaders.Add("apiKey", "key-1");
                WebHeaderCollection responseHeaders = null;

                string body = Http.Get(server.Url + "account/getInfo?format=json", ref responseHeaders, syncEvent: new ManualResetEvent(false), requestHeaders: requestHeaders);

                Assert.Equal("GET key-1 json", body);
                Assert.Equal("99", responseHeaders["quotaRemain"]);
            }
        }

        [Fact]
        public void PostSendsTheFormBody()
        {
            using (var server = new LocalHttpServer(c =>
            {
                using (var reader = new StreamReader(c.Request.InputStream, Encoding.UTF8))
                {
                    Reply(c, c.Request.HttpMethod + " " + c.Request.ContentType + " " + reader.ReadToEnd());
                }
            }))
            {
                WebHeaderCollection responseHeaders = null;

                string body = Http.Post(server.Url + "account/updateBudget", "budget=100&name=%E8%AE%A1%E5%88%92", ref responseHeaders, requestHeaders: new WebHeaderCollection());

                Assert.Equal("POST application/x-www-form-urlencoded budget=100&name=%E8%AE%A1%E5%88%92", body);
                Assert.NotNull(responseHeaders);
            }
        }

        [Fact]
        public void SignallingTheWaitHandleCancelsTheRequest()
        {
            var release = new ManualResetEvent(false);
            using (var server = new LocalHttpServer(c =>
            {
                release.WaitOne(10000);
                Reply(c, "late");
            }))
            using (var cts = new CancellationTokenSource())
            {
                cts.CancelAfter(300);
                WebHeaderCollection responseHeaders = null;

                var ex = Assert.Throws<WebException>(() => Http.Get(server.Url, ref responseHeaders, syncEvent: cts.Token.WaitHandle));

                Assert.Equal(WebExceptionStatus.RequestCanceled, ex.Status);
                release.Set();
            }
        }

        [Fact]
        public void ReqFollowsRedirectsToTheFinalAddress()
        {
            using (var server = new LocalHttpServer(c =>
            {
                if (c.Request.Url.AbsolutePath == "/oauth2/authorize")
                {
                    c.Response.Redirect(c.Request.Url.GetLeftPart(UriPartial.Authority) + "/page/oauth2_succeed?code=abc");
                }
                else
                {
                    Reply(c, "ok");
                }
            }))
            {
                byte[] data = Encoding.UTF8.GetBytes("username=u&password=p");

                using (HttpWebResponse response = Http.Req(server.Url + "oauth2/authorize", "POST", data, 60, null, new ManualResetEvent(false), "application/x-www-form-urlencoded", server.Url, true))
                {
                    Assert.Equal("code=abc", response.ResponseUri.Query.TrimStart('?'));
                }
            }
        }
    }
}
