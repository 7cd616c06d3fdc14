using System;
using System.Threading;
using Ralnotro.Lannemex.Punchline.UICommon;
using Xunit;

namespace Ralnotro.Punchline.Tests.UICommon
{
    public class AsyncWorkerTests
    {
        private static AsyncWorkerCompletedEventArgs RunAndWait(AsyncWorker worker, object userState, Action<AsyncWorker> afterStart = null)
        {
            AsyncWorkerCompletedEventArgs completed = null;
            using (var done = new ManualResetEvent(false))
            {
                worker.RunWorkerCompleted += (sender, e) =>
                {
                    completed = e;
                    done.Set();
                };
                worker.Run(userState);
                if (afterStart != null)
                {
                    afterStart(worker);
                }
                Assert.True(done.WaitOne(TimeSpan.FromSeconds(10)));
            }
            return completed;
        }

        [Fact]
        public void RunsTheWorkOnAnotherThreadAndHandsTheResultAndUserStateToTheCompletion()
        {
            var worker = new AsyncWorker(true);
            var callerThread = Thread.CurrentThread.ManagedThreadId;
            int workThread = callerThread;
            var userState = new object();
            worker.DoWork += (sender, e) =>
            {
                workThread = Thread.CurrentThread.ManagedThreadId;
                e.Result = 42;
            };

            var completed = RunAndWait(worker, userState);

            Assert.NotEqual(callerThread, workThread);
            Assert.Null(completed.Error);
            Assert.False(completed.Cancelled);
            Assert.Equal(42, completed.Result);
            Assert.Same(userState, completed.AsyncWorkerUserState);
        }

        [Fact]
        public void AFailingWorkReachesTheCompletionAsError_CancelReportsCancelled()
        {
            var worker = new AsyncWorker(false);
            worker.DoWork += (sender, e) => { throw new InvalidOperationException("failed"); };

            var completed = RunAndWait(worker, null);

            Assert.IsType<InvalidOperationException>(completed.Error);
            Assert.False(completed.Cancelled);

            // Cancel stops the work through its token.
            worker = new AsyncWorker(true);
            using (var started = new ManualResetEvent(false))
            {
                worker.DoWork += (sender, e) =>
                {
                    started.Set();
                    var token = ((AsyncWorker)sender).CancellationTokenSource.Token;
                    while (true)
                    {
                        token.ThrowIfCancellationRequested();
                        Thread.Sleep(10);
                    }
                };

                completed = RunAndWait(worker, null, w =>
                {
                    Assert.True(started.WaitOne(TimeSpan.FromSeconds(10)));
                    w.Cancel();
                });

                Assert.True(completed.Cancelled);
                Assert.Null(completed.Error);
            }
        }
    }
}
