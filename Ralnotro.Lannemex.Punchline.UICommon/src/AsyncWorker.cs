/*
 * Runs one piece of work per Run call on a new thread and reports back through events. Run
 * captures the current CancellationTokenSource and an AsyncOperation for the calling context. The
 * thread then raises Processing and DoWork in turn and posts RunWorkerCompleted through that
 * AsyncOperation, so completion handlers run on the caller's context where it has one. Cancel only
 * signals the shared token source: DoWork handlers have to watch CancellationTokenSource
 * themselves or throw OperationCanceledException. Runs may overlap, each on its own thread.
 */
using System;
using System.ComponentModel;
using System.Threading;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    /// <summary>
    /// 后台任务执行者：DoWork 在新线程上运行，RunWorkerCompleted 回到调用 Run 的线程（界面线程时经由其同步上下文）。
    /// Cancel 取消 CancellationTokenSource，完成时 Cancelled 为 true。
    /// </summary>
    public class AsyncWorker : IWorker
    {
        #region 字段

        private readonly bool _isBackground;
        /// <summary>
        /// Run replaces this once it has been cancelled, so a Cancel reaches the runs that share
        /// this source and not later ones.
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource = new CancellationTokenSource();

        #endregion

        #region 构造方法

        /// <param name="isBackground">true 时工作线程为后台线程，程序退出时不等待它完成</param>
        public AsyncWorker(bool isBackground)
        {
            _isBackground = isBackground;
        }

        #endregion

        #region 属性

        public CancellationTokenSource CancellationTokenSource
        {
            get { return _cancellationTokenSource; }
        }

        #endregion

        #region 事件

        public event EventHandler<DoWorkEventArgs> DoWork;

        public event EventHandler<AsyncWorkerCompletedEventArgs> RunWorkerCompleted;

        public event EventHandler Processing;

        #endregion

        #region 方法

        public void Run()
        {
            Run(null);
        }

        public void Run(object userState)
        {
            // 上一次已取消的令牌不再复用
            if (_cancellationTokenSource.IsCancellationRequested)
            {
                // Runs still working keep the old source through the copy they captured.
                _cancellationTokenSource = new CancellationTokenSource();
            }
            // Captured so that a later Run replacing the field does not change which source this
            // run checks when it finishes.
            var tokenSource = _cancellationTokenSource;
            // Made on the calling thread, so it records that thread's SynchronizationContext,
            // which decides where RunWorkerCompleted is raised.
            var asyncOperation = AsyncOperationManager.CreateOperation(userState);
            var thread = new Thread(() => DoWorkOnThread(userState, tokenSource, asyncOperation));
            thread.IsBackground = _isBackground;
            thread.Start();
        }

        public void Cancel()
        {
            _cancellationTokenSource.Cancel();
        }

        private void DoWorkOnThread(object userState, CancellationTokenSource tokenSource, AsyncOperation asyncOperation)
        {
            var doWorkEventArgs = new DoWorkEventArgs(userState);
            Exception error = null;
            try
            {
                var processing = Processing;
                if (processing != null)
                {
                    processing(this, EventArgs.Empty);
                }
                var doWork = DoWork;
                if (doWork != null)
                {
                    doWork(this, doWorkEventArgs);
                }
            }
            catch (OperationCanceledException) when (tokenSource.IsCancellationRequested)
            {
                // A cancellation exception counts as a cancel only when this run's token was
                // requested. Otherwise the general catch below reports it as Error.
                doWorkEventArgs.Cancel = true;
            }
            catch (Exception e)
            {
                error = e;
            }
            // An error wins over cancellation: a handler that throws after Cancel gives Error set
            // and Cancelled false. Without an error, either the handler's Cancel flag or the token
            // makes the run cancelled.
            bool cancelled = error == null && (doWorkEventArgs.Cancel || tokenSource.IsCancellationRequested);
            var completedEventArgs = new AsyncWorkerCompletedEventArgs(doWorkEventArgs.Result, error, cancelled, userState);
            // PostOperationCompleted ends the AsyncOperation, and it is reached once per run,
            // after errors as well.
            asyncOperation.PostOperationCompleted(state => OnRunWorkerCompleted((AsyncWorkerCompletedEventArgs)state), completedEventArgs);
        }

        private void OnRunWorkerCompleted(AsyncWorkerCompletedEventArgs e)
        {
            var handler = RunWorkerCompleted;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        #endregion
    }
}
