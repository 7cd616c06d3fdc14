/*
 * Runs BreakpointContinousDownloadClient against a LocalHttpServer whose handler, Serve, can
 * answer a range request, ignore one, or return 404. After each download the test checks the file
 * on disk. Serve stores the Range header it last saw in rangeHeader, so the test can see what the
 * client asked for. Download wraps one download in two events, waits for its completion, and
 * reports whether the client announced a resume.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using Ralnotro.Lannemex.Punchline.Https;
using Xunit;

namespace Ralnotro.Punchline.Tests.Https
{
    public class BreakpointContinousDownloadClientTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "punchline-download-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Ten thousand bytes, each the low eight bits of its index times 7, so a misplaced byte
        /// shows up when files are compared; for example, index 40 gives 280, stored as 24.
        /// </summary>
        private readonly byte[] content = Enumerable.Range(0, 10000).Select(i => (byte)(i * 7)).ToArray();
        private string rangeHeader;

        public BreakpointContinousDownloadClientTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// Serves content at /update.exe, honouring "Range: bytes=N-" with 206 and the bytes from N, and at
        /// /full.exe, ignoring the range (200 and the whole file); 404 elsewhere.
        /// </summary>
        private void Serve(HttpListenerContext c)
        {
            if (c.Request.Url.AbsolutePath != "/update.exe" && c.Request.Url.AbsolutePath != "/full.exe")
            {
                c.Response.StatusCode = 404;
                return;
            }
            // The handler runs on a pool thread, and the test reads this field only after the
            // download has completed.
            rangeHeader = c.Request.Headers["Range"];
            int from = 0;
            if (rangeHeader != null && c.Request.Url.AbsolutePath == "/update.exe")
            {
                // For "bytes=4000-" this parses 4000 and answers 206 with "bytes 4000-9999/10000"
                // and 6000 bytes; with no header, or on /full.exe, from stays 0 and the whole
                // content is sent with the default 200.
                from = int.Parse(rangeHeader.Substring("bytes=".Length).TrimEnd('-'));
                c.Response.StatusCode = 206;
                c.Response.AddHeader("Content-Range", string.Format("bytes {0}-{1}/{2}", from, content.Length - 1, content.Length));
            }
            c.Response.ContentLength64 = content.Length - from;
            c.Response.OutputStream.Write(content, from, content.Length - from);
        }

        private DownloadEventArgs Download(string url, string file, out bool continued)
        {
            var client = new BreakpointContinousDownloadClient();
            var done = new ManualResetEvent(false);
            // Manual reset events stay set once signalled, so the check after completion still
            // sees a resume announced earlier.
            var wasContinued = new ManualResetEvent(false);
            DownloadEventArgs completed = null;
            client.DownloadContinued += (s, e) => wasContinued.Set();
            client.DownloadCompeleted += (s, e) => { completed = e; done.Set(); };

            client.Download(url, file, null);

            Assert.True(done.WaitOne(10000));
            // Waits up to two seconds for a resume signal; when there was none, this takes the
            // full two seconds and gives false.
            continued = wasContinued.WaitOne(2000);
            return completed;
        }

        [Fact]
        public void DownloadsTheWholeFile_ResumesAPartialOneWithARangeRequest_AMissingOneEndsWithItsError()
        {
            using (var server = new LocalHttpServer(Serve))
            {
                string file = Path.Combine(folder, "update.exe");
                bool continued;

                var e = Download(server.Url + "update.exe", file, out continued);

                Assert.False(e.Cancelled);
                Assert.False(continued);
                Assert.Equal(content, File.ReadAllBytes(file));

                // Leaving the first 4000 bytes on disk is what makes the client ask for a range
                // from byte 4000.
                File.WriteAllBytes(file, content.Take(4000).ToArray());
                e = Download(server.Url + "update.exe", file, out continued);

                Assert.False(e.Cancelled);
                Assert.True(continued);
                Assert.Equal("bytes=4000-", rangeHeader);
                // TotalSize counts the whole file, not only the 6000 bytes of the second request.
                Assert.Equal(content.Length, e.TotalSize);
                Assert.Equal(content, File.ReadAllBytes(file));

                // A server that ignores the range sends the whole file, which replaces the partial one.
                string full = Path.Combine(folder, "full.exe");
                File.WriteAllBytes(full, content.Take(4000).ToArray());
                e = Download(server.Url + "full.exe", full, out continued);
                Assert.Null(e.Error);
                Assert.Equal(content, File.ReadAllBytes(full));

                // The updater's view reads a completed event with no error as finished.
                e = Download(server.Url + "missing.exe", Path.Combine(folder, "missing.exe"), out continued);
                Assert.False(e.Cancelled);
                // The handler's 404 reaches the caller as a WebException in Error on the
                // completion event.
                Assert.IsType<WebException>(e.Error);
            }
        }
    }
}
