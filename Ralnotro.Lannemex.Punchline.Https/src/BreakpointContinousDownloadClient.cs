/*
 * Downloads a URL into a local file over HTTP, resuming from whatever the file already holds by
 * sending a Range request that starts at the file's length. Download does a whole attempt on the
 * calling thread, and DownloadAsync only moves it to a background thread. Start, resume, progress
 * and completion are reported through events whose handlers run on thread-pool threads. The break
 * event is called synchronously so its handler can ask for a retry, which re-enters Download after
 * a pause. Cancel trips the shared CancellationTokenSource, which aborts the request and ends the
 * attempt as a cancelled completion.
 */
using System;
using System.Net;
using System.IO;
using System.Threading;
using System.Diagnostics;
using System.Runtime.Remoting.Messaging;

namespace Ralnotro.Lannemex.Punchline.Https
{
    public class BreakpointContinousDownloadClient
    {
        /// <summary>
        /// Stays -1 until a response arrives; Download then sets it to the response length plus the
        /// bytes already on disk.
        /// </summary>
        protected long totalSize = -1;
        /// <summary>
        /// Milliseconds, copied into HttpWebRequest.Timeout on every attempt, including retries.
        /// </summary>
        protected int timeout = 1000*29;
        protected bool useDefaultCredentials = false;
        protected WebHeaderCollection headers = new WebHeaderCollection();
        protected IWebProxy proxy = WebRequest.DefaultWebProxy;
        /// <summary>
        /// Minimum milliseconds between progress events, which also need more than BUFFERSIZE new
        /// bytes before they fire.
        /// </summary>
        protected const int PROGRESSINTERVAL = 500;
        protected const int BUFFERSIZE = 1024 * 16;
        /// <summary>
        /// Content-Length of the latest response, -1 when the server sends none; compared with
        /// Received to decide whether the attempt finished.
        /// </summary>
        private long responseContentLength;

        protected string url;
        protected string fileName;
        protected object userToken;

        /// <summary>
        /// Created once per instance and never replaced, so after Cancel the token stays set: a
        /// later Download on the same object registers an abort that runs at once, and that attempt
        /// ends as cancelled.
        /// </summary>
        protected CancellationTokenSource cts = new CancellationTokenSource();

        /// <summary>
        /// Bytes written during the current attempt only; Download sets it back to 0 at the start
        /// of every attempt, retries included.
        /// </summary>
        private long received;
        /// <summary>
        /// Length of the local file after the last write, so it counts bytes held across all
        /// attempts.
        /// </summary>
        private long totalReceived;
       
        private long progressedBytes = 0;
        /// <summary>
        /// Holds milliseconds, not seconds: it is filled from Elapsed.TotalMilliseconds, and the
        /// speed formula in OnDownloadProgeressed divides it by 1000.
        /// </summary>
        private double elapseSeconds = 0;
        protected Stopwatch watch = new Stopwatch();

        public event DownloadStartedEventHandler DownloadStarted;

        public event DownloadProgeressedEventHandler DownLoadProgeressed;

        public event DownloadBreakedEventHandler DownloadBreaked;

        public event DownloadContinuedEventHandler DownloadContinued;

        public event DownloadCompeletedEventHandler DownloadCompeleted;

        public virtual string Url
        {
            get
            {
                return this.url;
            }

            set
            {
                this.url = value;
            }
        }

        public virtual string FileName
        {
            get
            {
                return this.fileName;
            }

            set
            {
                this.fileName = value;
            }
        }

        public virtual long TotalSize
        {
            get
            {
                return this.totalSize;
            }

            set
            {
                this.totalSize = value;
            }
        }

        public virtual object UserToken
        {
            get
            {
                return this.userToken;
            }

            set
            {
                this.userToken = value;
            }
        }

        public virtual int Timeout
        {
            get
            {
                return this.timeout;
            }

            set
            {
                this.timeout = value;
            }
        }

        public virtual bool UseDefaultCredentials
        {
            get
            {
                return this.useDefaultCredentials;
            }

            set
            {
                this.useDefaultCredentials = value;
            }
        }

        public virtual System.Net.WebHeaderCollection Headers
        {
            get
            {
                return this.headers;
            }

            set
            {
                this.headers = value;
            }
        }

        public virtual System.Net.IWebProxy Proxy
        {
            get
            {
                return this.proxy;
            }

            set
            {
                this.proxy = value;
            }
        }

        public virtual long Received { 
            get 
            {
                return received;
            }
            set 
            {
                received = value;
            }
        }

        public virtual long TotalReceived 
        {
            get
            {
                return totalReceived;
            }
            set{
                totalReceived = value;
            }
        }

        /// <summary>
        /// The call returns at once, and a background thread does not keep the process alive;
        /// results arrive only through the events.
        /// </summary>
        public virtual void DownloadAsync(string url, string fileName, object userToken)
        {
            Thread t = new Thread(() =>
            {
                this.Download(url, fileName, userToken);
            });
            t.IsBackground = true;
            t.Start();
        }

      
        public virtual void Download(string url, string fileName, object userToken)
        {
            // Retries come back through here with the same arguments, so each attempt restarts its
            // per-attempt counters and the stopwatch.
            this.url = url;
            this.fileName = fileName;
            this.userToken = userToken;
            Received = 0;
            progressedBytes = 0;
            elapseSeconds = 0;
            watch.Reset();
            try
            {
                // OpenOrCreate keeps existing content, which is what makes resuming possible: an
                // empty file means a fresh start, a non-empty one a continuation.
                using (FileStream fs = new FileStream(fileName, FileMode.OpenOrCreate, FileAccess.ReadWrite))
                {
                    DownloadEventArgs e;
                    if (fs.Length == 0)
                    {
                         e = new DownloadEventArgs
                         {
                             Cancelled = false,
                             Error = null,
                             Received = 0,
                             TotalReceived = 0,
                             TotalSize = totalSize,
                             ProgressedBytes = 0,
                             ProgressedElapseSeconds = 0
                         };
                         OnDownloadStarted(e); 
                    }
                    else
                    {
                        // The counters in these event args start at the bytes already on disk,
                        // e.g. 4000 for a 4000-byte partial file.
                        e = new DownloadEventArgs
                        {
                            Cancelled = false,
                            Error = null,
                            Received = (int)fs.Length,
                            TotalReceived = (int)fs.Length,
                            TotalSize = totalSize,
                            ProgressedBytes = 0,
                            ProgressedElapseSeconds = 0
                        };
                        OnDownloadContinued(e);
                    }

                    // Writes append at the end, matching the Range below that asks the server for
                    // exactly the bytes after this offset.
                    fs.Position = fs.Length;

                    HttpWebRequest req = (HttpWebRequest)WebRequest.Create(url);
                    req.Timeout = this.Timeout;
                    req.UseDefaultCredentials = this.UseDefaultCredentials;
                    req.Proxy = this.Proxy;
                    if (headers != null && headers.Count > 0)
                    {
                        var keys = headers.AllKeys;
                        foreach (var key in keys)
                        {
                            req.Headers.Add(key, headers[key]);
                        }
                    }
                    // Cancelling aborts the request, which then shows up as an exception from
                    // GetResponse or Read rather than OperationCanceledException; the catch at the
                    // end sorts these by checking the token.
                    cts.Token.Register(() => req.Abort());
                    // AddRange(n) requests from byte n to the end; for an empty file that is
                    // bytes=0-.
                    req.AddRange(fs.Length);
                    req.AllowWriteStreamBuffering = false;
                    HttpWebResponse rsp = (HttpWebResponse)req.GetResponse();
                    // Any status other than 206 Partial Content is taken as the whole body, so the
                    // local bytes are dropped and the file is rewritten from the start.
                    if (rsp.StatusCode != HttpStatusCode.PartialContent)
                        fs.SetLength(0);
                    responseContentLength = rsp.ContentLength;
                    // Example: 4000 bytes on disk and a 206 with Content-Length 6000 give 10000.
                    // After a truncation fs.Length is 0, so this is just the content length; an
                    // unknown length of -1 yields fs.Length - 1.
                    TotalSize = responseContentLength + fs.Length;
                    using (Stream stream = rsp.GetResponseStream())
                    {
                        byte[] buffer = new byte[BUFFERSIZE];
                        int readSize = stream.Read(buffer, 0, buffer.Length);
                        // The stopwatch starts after the first read, so time to the first byte is
                        // left out of the first speed sample.
                        watch.Start();
                        while (readSize > 0)
                        {
                            // Checked once per chunk, in case a cancel arrives while Read is not
                            // blocked and so is not interrupted by the abort.
                            cts.Token.ThrowIfCancellationRequested();
                            fs.Write(buffer, 0, readSize);
                            Received += (int)readSize;
                            TotalReceived = (int)fs.Length;
                            // progressedBytes counts the chunk just read, which is written on the
                            // next pass; the very first chunk never enters it.
                            readSize = stream.Read(buffer, 0, buffer.Length);
                            progressedBytes += readSize;
                            // Fires when at least 500 ms passed and more than 16384 bytes arrived
                            // since the last event, or at end of stream. Example: 600 ms with
                            // 20000 bytes fires; 600 ms with 10000 bytes waits for more data while
                            // the watch keeps running.
                            if ((watch.Elapsed.TotalMilliseconds >= PROGRESSINTERVAL &&
                                progressedBytes > BUFFERSIZE) || readSize == 0)
                            {
                                elapseSeconds = watch.Elapsed.TotalMilliseconds;
                                e = new DownloadEventArgs
                                {
                                    Cancelled = false,
                                    Error = null,
                                    Received = Received,
                                    TotalReceived = TotalReceived,
                                    TotalSize = totalSize,
                                    ProgressedBytes = progressedBytes,
                                    ProgressedElapseSeconds = elapseSeconds
                                };
                                OnDownloadProgeressed(e); 
                                watch.Reset();
                                progressedBytes = 0;
                                watch.Start();
                            }

                        }

                    }
                    watch.Stop();
                    // Success when this attempt received exactly the advertised length, or when no
                    // length was advertised; a stream that ended short goes to the break path
                    // instead.
                    if (this.Received == responseContentLength || responseContentLength < 0)
                    {
                        e = new DownloadEventArgs
                        {
                            Cancelled = false,
                            Error = null,
                            Received = Received,
                            TotalReceived = TotalReceived,
                            TotalSize = totalSize,
                            ProgressedBytes = progressedBytes,
                            ProgressedElapseSeconds = elapseSeconds
                        };
                        // Closed before the handlers are queued, so the file is no longer held
                        // open by this stream when they run.
                        fs.Close();
                        OnDownloadCompleted(e);
                    }
                    else
                    {
                        fs.Close();
                        // Closing first matters because a retry reopens the same file from inside
                        // this call, while this using block still holds it.
                        ProccessDownloadBreaked();
                    }
                }
            }
            catch (OperationCanceledException)
            {
                // Reached from ThrowIfCancellationRequested in the read loop.
                ProcessDownloadCancelled();
            }
            catch (Exception ex)
            {
                // An aborted request usually throws a WebException; if the token is set the
                // failure came from Cancel and is reported as cancelled, otherwise it is a break
                // with the exception attached.
                if (!cts.IsCancellationRequested)
                    ProccessDownloadBreaked(ex);
                else
                    ProcessDownloadCancelled();
            }
        }


        /// <summary>
        /// Cancellation is reported through DownloadCompeleted with Cancelled = true; there is no
        /// separate cancel event.
        /// </summary>
        private void ProcessDownloadCancelled()
        {
            DownloadEventArgs e = new DownloadEventArgs
            {
                Cancelled = true,
                Error = null,
                Received = Received,
                TotalReceived = TotalReceived,
                TotalSize = totalSize,
                ProgressedBytes = progressedBytes,
                ProgressedElapseSeconds = elapseSeconds
            };

            OnDownloadCompleted(e);
            watch.Stop();
        }
        private void ProccessDownloadBreaked(Exception ex = null)
        {
            DownloadEventArgs e = new DownloadEventArgs
            {
                Cancelled = false,
                Error = ex,
                Received = Received,
                TotalReceived = TotalReceived,
                TotalSize = totalSize,
                ProgressedBytes = progressedBytes,
                ProgressedElapseSeconds = elapseSeconds
            };
            // Called synchronously so the answer can decide what happens next; with no subscribers
            // the answer is Abort.
            DownloadAction action = OnDownloadBreaked(e);
            if (action == DownloadAction.Continue)
            {
                // Waits 2 seconds, or returns early if Cancel is called meanwhile; in that case
                // the retry ends as cancelled because the token is already set.
                cts.Token.WaitHandle.WaitOne(2000);
                // Retrying recurses into Download, which resumes from the current file length;
                // each retry adds a stack frame until an attempt ends without Continue.
                Download(url, fileName, userToken);
            }
            else
            {
                // On Abort the break becomes the final Completed event, with Error holding the
                // exception, or null when the stream simply ended short.
                OnDownloadCompleted(e);
            }
            watch.Stop();
        }



        /// <summary>
        /// Only signals the token; the running attempt notices it through the request abort or the
        /// loop check and reports through DownloadCompeleted.
        /// </summary>
        public virtual void Cancel()
        {
            HttpLogger.D(GetType().Name, "Download cancelled");
            cts.Cancel();
        }

        protected void OnDownloadStarted(DownloadEventArgs e)
        {
            HttpLogger.D(GetType().Name,"Download started");
            if (this.DownloadStarted != null)
            {
                // BeginInvoke accepts only a single-target delegate, so each subscriber is
                // invoked separately. EndInvoke rethrows any handler exception on the pool
                // thread.
                foreach (DownloadStartedEventHandler handler in this.DownloadStarted.GetInvocationList())
                handler.BeginInvoke(this, e, delegate(IAsyncResult result)
                {
                    DownloadStartedEventHandler dlgt = ((AsyncResult)result).AsyncDelegate as DownloadStartedEventHandler;
                    dlgt.EndInvoke(result);
                },null);
            }
        }

        protected void OnDownloadProgeressed(DownloadEventArgs e)
        {
            // Speed in KB/s is bytes / 1024 divided by the window in seconds: 65536 bytes over 500
            // ms gives 64 / 0.5 = 128. Received is padded to the digit count of TotalSize so the
            // log columns line up.
            HttpLogger.D(GetType().Name,
                string.Format("Download progress: {0}/{1}  Speed: {2}Kb/s",
                FormatLength(e.TotalReceived, e.TotalSize.ToString().Length),
                e.TotalSize, 
                FormatLength((int)(e.ProgressedBytes / 1024.0 / (e.ProgressedElapseSeconds / 1000.0)), 5)));
            if (this.DownLoadProgeressed != null)
            {
                // Because handlers run on pool threads, a progress handler can still be running
                // after the Completed handler of the same download.
                foreach (DownloadProgeressedEventHandler handler in this.DownLoadProgeressed.GetInvocationList())
                handler.BeginInvoke(this, e, delegate(IAsyncResult result)
                {
                    DownloadProgeressedEventHandler dlgt = ((AsyncResult)result).AsyncDelegate as DownloadProgeressedEventHandler;
                    dlgt.EndInvoke(result);
                },null);
            }
            
        }

        /// <summary>
        /// With several subscribers, all run in order and only the last one's return value counts.
        /// </summary>
        protected DownloadAction OnDownloadBreaked(DownloadEventArgs e)
        {
            HttpLogger.D(GetType().Name, "Download breaked, Receive: {0} bytes Error: {1}", e.Received, e.Error == null ? string.Empty : e.Error.Message);
            if (this.DownloadBreaked != null)
            {
                DownloadAction action = this.DownloadBreaked(this, e);
                return action;
            }
            return DownloadAction.Abort;
        }
        protected void OnDownloadContinued(DownloadEventArgs e)
        {
            HttpLogger.D(GetType().Name, "Download continued");
            if (this.DownloadContinued != null)
            {
                foreach (DownloadContinuedEventHandler handler in this.DownloadContinued.GetInvocationList())
                handler.BeginInvoke(this, e, delegate(IAsyncResult result)
                {
                    DownloadContinuedEventHandler dlgt = ((AsyncResult)result).AsyncDelegate as DownloadContinuedEventHandler;
                    dlgt.EndInvoke(result);
                },null);
            }
        }

        protected void OnDownloadCompleted(DownloadEventArgs e)
        {
            HttpLogger.D(GetType().Name, "Download completed");
            if (this.DownloadCompeleted != null)
            {
                foreach (DownloadCompeletedEventHandler handler in this.DownloadCompeleted.GetInvocationList())
                handler.BeginInvoke(this, e, delegate(IAsyncResult result)
                {
                    DownloadCompeletedEventHandler dlgt = ((AsyncResult)result).AsyncDelegate as DownloadCompeletedEventHandler;
                    dlgt.EndInvoke(result);
                },null);
            }
        }
        /// <summary>
        /// Left-pads the value's text with spaces to the given width; e.g. 42 with length 5 gives "
        /// 42", while longer text comes back unchanged.
        /// </summary>
        protected static string FormatLength(object value, int length)
        {
            if (value.ToString().Length < length)
            {
                return new string(' ',length - value.ToString().Length) + value.ToString();
            }
            return value.ToString();
        }
    }
}
