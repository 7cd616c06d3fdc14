/*
 * Abstract base for template operations that run on a background worker. A subclass stores its
 * input and calls AsyncWorker.Run; the worker handler raises the progress-start event and calls
 * the subclass's DoWork. On completion the handler clears DistributeQueryCache, passes the result
 * to RunWorkerCompleted only when there was no error, and then raises the finished event. Each
 * instance owns its own worker, feature object and notifier, and the constructor wires the
 * handlers so they are in place before any run.
 */
using System;
using System.ComponentModel;
using Ralnotro.Normezo.Punchline.Feature;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public abstract class FilterTemplateOperateManager
    {
        private readonly AsyncWorker _asyncWorker = new AsyncWorker(true);// Async Work Runner
        private readonly FilterTempalteFeature _filterTempalteFeature = new FilterTempalteFeature();
        private readonly ProcessNotifier _processNotifier = new ProcessNotifier();              // 信号量（通知进度）

        /// <summary>
        /// 执行工作
        /// </summary>
        protected abstract void DoWork();

        /// <summary>
        /// 异步操作完成后事件
        /// </summary>
        /// <param name="args">参数</param>
        protected abstract void RunWorkerCompleted(RunWorkerCompletedEventArgs args);

        /// <summary>
        /// queryManager or executemanager的抽象基类
        /// </summary>
        public FilterTemplateOperateManager(){InitEventHanlder();}

        private void InitEventHanlder()
        {
            _asyncWorker.DoWork += _asyncWorker_DoWork;
            _asyncWorker.RunWorkerCompleted += _asyncWorker_RunWorkerCompleted;
        }

        protected FilterTempalteFeature FilterTempalteFeature
        {
            get { return _filterTempalteFeature; }
        }

        protected  AsyncWorker AsyncWorker
        {
            get { return _asyncWorker; }
        }

        public ProcessNotifier ProcessNotifier
        {
            get { return _processNotifier; }
        }

        /// <summary>
        /// The finally block makes sure listeners see the finished event even if the cache clear or
        /// the subclass callback throws.
        /// </summary>
        private void _asyncWorker_RunWorkerCompleted(object sender, AsyncWorkerCompletedEventArgs e)
        {
            try
            {

                DistributeQueryCache.Clear();
                if (e.Error == null)
                {
                    RunWorkerCompleted(e);
                }
            }
            finally
            {
                ProcessNotifier.RaiseQueryFinishedEvent();
            }
        }

        /// <summary>
        /// If DoWork throws, the finished event is raised here and the exception is rethrown rather
        /// than swallowed.
        /// </summary>
        private void _asyncWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                ProcessNotifier.RaiseProQueryEvent();
                DoWork();
            }
            catch (Exception)
            {
                ProcessNotifier.RaiseQueryFinishedEvent();
                throw;
            }
        }
    }
}
