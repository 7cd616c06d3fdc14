/*
 * Runs one worker callback on a fixed number of tasks and blocks until each task has signalled its
 * own AutoResetEvent. Each task gets a ThreadHelperContext with its index, its event and the
 * shared cancellation token. The worker must set that event when it finishes, or the wait never
 * returns. A worker exception sets every event to release the wait, and the exception is then
 * rethrown on the calling thread.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Ralnotro.Lannemex.Punchline.Common
{
	public static class ThreadHelper
	{
		public const int DEFAULT_MAX_WORKER_THREADS = 2;

		/// <summary>
		/// Marked obsolete as an error, so any call to it fails to compile; it also changes the
		/// process-wide thread pool limits.
		/// </summary>
		[Obsolete("This method is obsolete, invoke RunMultithreading(WaitCallback worker, CancellationToken cancelToken, int maxWorkerThreads = DEFAULT_MAX_WORKER_THREADS) instead", true)]
		public static void RunMultithreading(Action mergeComplete, WaitCallback worker, CancellationToken cancelToken, int maxWorkerThreads = DEFAULT_MAX_WORKER_THREADS, int maxCompletionPortThreads = 200)
		{

			// WaitHandle.WaitAll accepts at most 64 handles, hence this limit.
			if (maxWorkerThreads > 64)
			{
				throw new NotSupportedException("Max Thread Count for RunMultithreading is 64");
			}
			ThreadPool.SetMaxThreads(maxWorkerThreads, maxCompletionPortThreads);
			AutoResetEvent[] waitHandles = new AutoResetEvent[maxWorkerThreads];
			for (int i = 0; i < maxWorkerThreads; i++)
			{
				waitHandles[i] = new AutoResetEvent(false);
				ThreadPool.QueueUserWorkItem(worker, new ThreadHelperContext(i, waitHandles[i], cancelToken));
			}
			WaitHandle.WaitAll(waitHandles);
			mergeComplete();
		}

		/// <summary>
		/// Cancellation is rethrown as a fresh OperationCanceledException; any other exception is
		/// passed, with its message, to a new ThreadException.
		/// </summary>
		private static void RaiseThreadException(Exception ex)
		{
			if (ex is OperationCanceledException)
			{
				throw new OperationCanceledException();
			}
			var threadEx = new ThreadException(ex.Message, ex);
			throw threadEx;
		}

		/// <summary>
		/// Run worker work in maxWorkerThreads count of threads
		/// </summary>
		/// <param name="worker">a continuously working worker</param>
		/// <param name="cancelToken"></param>
		/// <param name="maxWorkerThreads"></param>
		public static void RunMultithreading(WaitCallback worker, CancellationToken cancelToken, int maxWorkerThreads = DEFAULT_MAX_WORKER_THREADS)
		{
			// The same 64-handle limit of WaitHandle.WaitAll applies here.
			if (maxWorkerThreads > 64)
			{
				throw new NotSupportedException("Max Thread Count for RunMultithreading is 64");
			}

		    // Written by a worker that throws, and read only after WaitAll returns.
		    Exception firstException = null;
			AutoResetEvent[] waitHandles = new AutoResetEvent[maxWorkerThreads];
            Task[] tasks = new Task[maxWorkerThreads];
			for (int i = 0; i < maxWorkerThreads; i++)
			{
				waitHandles[i] = new AutoResetEvent(false);
                var context = new ThreadHelperContext(i, waitHandles[i], cancelToken);
				Action<object> wrappedAction = objContext =>
				{
					try
					{
						worker(objContext as ThreadHelperContext);
					}
					catch (Exception ex)
					{
					    firstException = ex;
					    // Setting every event releases WaitAll, even though the other workers may
					    // still be running.
					    waitHandles.Everyone(p => p.Set());
					}
				};
			    // The caller waits on the events, not on these tasks.
			    tasks[i] = new Task(wrappedAction, context);
                tasks[i].Start();
			}
			WaitHandle.WaitAll(waitHandles);
		    if (firstException != null)
		    {
                RaiseThreadException(firstException);
		    }
		}

        /// <summary>
        /// 多任务情况下决定线程数
        /// </summary>
        /// <param name="taskCount">任务数</param>
        public static int DetermineThreadNumber(long taskCount)
        {
            // 20 or more tasks get DEFAULT_MAX_WORKER_THREADS, and 10 or fewer get 1. Counts from
            // 11 to 19 fall through to Math.Ceiling(n / 10.0), so 15 gives 2.
            if (taskCount >= 20)
            {
                return ThreadHelper.DEFAULT_MAX_WORKER_THREADS;
            }
            if (taskCount <= 10)
            {
                return 1;
            }
            
            return (int)Math.Ceiling(taskCount / 10.0);
        }
    }
}
