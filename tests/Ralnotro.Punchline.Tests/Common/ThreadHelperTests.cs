using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using Ralnotro.Lannemex.Punchline.Common;
using Xunit;

namespace Ralnotro.Punchline.Tests.Common
{
    public class ThreadHelperTests
    {
        [Fact]
        public void WorkersEachTakeOneSliceOfTheWork()
        {
            // Split as the uploaders split their entities.
            var items = Enumerable.Range(0, 25).ToList();
            var threadCount = ThreadHelper.DetermineThreadNumber(items.Count);
            var size = (int)Math.Ceiling(1D * items.Count / threadCount);
            var done = new ConcurrentBag<Tuple<int, int>>();

            ThreadHelper.RunMultithreading(e =>
            {
                var context = (ThreadHelperContext)e;
                foreach (var item in items.Skip(size * context.Index).Take(size))
                {
                    done.Add(Tuple.Create(context.Index, item));
                }
                context.AutoResetEvent.Set();
            }, CancellationToken.None, threadCount);

            Assert.Equal(2, threadCount);
            Assert.Equal(items, done.Select(p => p.Item2).OrderBy(p => p));
            Assert.Equal(2, done.Select(p => p.Item1).Distinct().Count());
        }

        [Fact]
        public void WorkerFailureSurfacesOnTheCaller()
        {
            var failure = new InvalidOperationException("upload failed");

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

            Assert.Throws<OperationCanceledException>(() => ThreadHelper.RunMultithreading(e =>
            {
                ((ThreadHelperContext)e).CancelToken.ThrowIfCancellationRequested();
            }, new CancellationToken(true), 1));
        }

        [Fact]
        public void ThreadNumberFollowsTaskCount()
        {
            Assert.Equal(1, ThreadHelper.DetermineThreadNumber(10));
            Assert.Equal(2, ThreadHelper.DetermineThreadNumber(11));
            Assert.Equal(ThreadHelper.DEFAULT_MAX_WORKER_THREADS, ThreadHelper.DetermineThreadNumber(500));
        }
    }
}
