/*
 * Checks ThreadHelper: worker failures and cancellation reach the caller, and the thread count
 * follows the number of tasks.
 */
using System;
using System.Threading;
using Ralnotro.Lannemex.Punchline.Common;
using Xunit;

namespace Ralnotro.Punchline.Tests.Common
{
    public class ThreadHelperTests
    {
        [Fact]
        public void WorkerFailureSurfacesOnTheCaller()
        {
            var failure = new InvalidOperationException("upload failed");

            // Worker 1 throws while the other signals its AutoResetEvent, and the caller gets a
            // ThreadException wrapping that same exception.
            var ex = Assert.Throws<ThreadException>(() => ThreadHelper.RunMultithreading(e =>
            {
                var context = (ThreadHelperContext)e;
                if (context.Index == 1)
                {
                    throw failure;
                }
                context.AutoResetEvent.Set();
            }, CancellationToken.None, 2));
            Assert.Same(failure, ex.InnerException);

            // A token cancelled beforehand surfaces as OperationCanceledException.
            Assert.Throws<OperationCanceledException>(() => ThreadHelper.RunMultithreading(e =>
            {
                ((ThreadHelperContext)e).CancelToken.ThrowIfCancellationRequested();
            }, new CancellationToken(true), 1));
        }

        [Fact]
        public void ThreadNumberFollowsTaskCount()
        {
            // Up to 10 tasks take one thread, 11 take two, and 500 reach the
            // DEFAULT_MAX_WORKER_THREADS cap.
            Assert.Equal(1, ThreadHelper.DetermineThreadNumber(10));
            Assert.Equal(2, ThreadHelper.DetermineThreadNumber(11));
            Assert.Equal(ThreadHelper.DEFAULT_MAX_WORKER_THREADS, ThreadHelper.DetermineThreadNumber(500));
        }
    }
}
