/*
 * Runs a download that returns nothing on a background worker and signals its end through events.
 * A subclass stores its inputs, calls AsyncWorker.Run and implements DoDownload, which the DoWork
 * handler calls after raising the query-start notification. On completion the manager clears the
 * distribute query cache. It then raises OperationCanceled or passes the worker's completion args
 * on unchanged to DownloadCompleted. In a finally block it raises query-finished, clears the
 * entity object cache and current account, and posts ConflictStatusChanged. Progress from the
 * download center is relayed as Downloading, with this manager as sender.
 */
using System;
using System.ComponentModel;
using Ralnotro.Lannemex.Punchline.EntitySynchronization;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public abstract class BaseDownloadManager
    {
        readonly AsyncWorker _asyncWorker = new AsyncWorker(false);
        /// <summary>
        /// InitEventHandler subscribes Downloading on this field only, so a center returned by an
        /// override of EntityDownloadCenter has its progress left unrelayed.
        /// </summary>
        readonly IEntityDownloadCenter _downloadCenter = new EntityDownloadCenter();
        readonly ProcessNotifier _processNotifier = new ProcessNotifier();

        public BaseDownloadManager()
        {
            InitEventHandler();
            Init();
        }
        
        void Init()
        {

        }

        void InitEventHandler()
        {
            _asyncWorker.RunWorkerCompleted += _asyncWorker_RunWorkerCompleted;
            _asyncWorker.DoWork += _asyncWorker_DoWork;
            _downloadCenter.Downloading += _downloadCenter_Downloading;
        }

        protected virtual IEntityDownloadCenter EntityDownloadCenter
        {
            get { return _downloadCenter; }
        }

        protected AsyncWorker AsyncWorker
        {
            get { return _asyncWorker; }
        }

        public ProcessNotifier ProcessNotifier
        {
            get { return _processNotifier; }
        }

        #region 下载选项

        private bool _isSavePassword = false;

        /// <summary>
        /// Subclass DoDownload reads this to pick the center overload: true calls it without a
        /// password, false passes the account's entry from AccountPassword.Passwords.
        /// </summary>
        public bool IsSavePassword
        {
            get { return _isSavePassword; }
            set { _isSavePassword = value; }
        }

        #endregion

        void _asyncWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                _processNotifier.RaiseProQueryEvent();
                DoDownload();
            }
            catch (Exception)
            {
                // Raising query-finished before the rethrow gives listeners an end signal for a
                // failed download as well.
                _processNotifier.RaiseQueryFinishedEvent();
                throw;
            }
        }

        protected abstract void DoDownload();

        void _asyncWorker_RunWorkerCompleted(object sender, AsyncWorkerCompletedEventArgs e)
        {
            try
            {
                DistributeQueryCache.Clear();
                if (e.Cancelled)
                {
                    RaiseOperationCanceledEvent();
                }
                else
                {
                    // Since DoDownload returns nothing, subscribers get the worker's own
                    // completion args rather than a list of entities.
                    DoDownloadCompleted(e);
                }
            }
            finally
            {
               // The cleanup runs whether a handler above throws or not, and on both the cancelled
               // and completed paths.
               _processNotifier.RaiseQueryFinishedEvent();
               EntityObjectCache.Clear();
               if (CurrentContext.CurrentAccount != null)
               {
                   CurrentContext.ClearCurrentAccount();
               }
               CurrentContext.NotifyProvider.Notify(new NotifyMessage(NotifyMessageType.ConflictStatusChanged));
            }
        }

        void DoDownloadCompleted(AsyncCompletedEventArgs args)
        {
            RaiseDownloadCompletedEvent(args);
        }
        
        public event EventHandler<AsyncCompletedEventArgs> DownloadCompleted;

        void RaiseDownloadCompletedEvent(AsyncCompletedEventArgs args)
        {
            // The local copy keeps the null check and the call on the same delegate if a
            // subscriber detaches in between.
            EventHandler<AsyncCompletedEventArgs> handler = DownloadCompleted;
            if (handler != null)
            {
                handler(this, args);
            }
        }
        
        void _downloadCenter_Downloading(object sender, DownloadProcessingEventArgs e)
        {
            RaiseDownloadingEvent(e);
        }
        
        public event EventHandler<DownloadProcessingEventArgs> Downloading;

        void RaiseDownloadingEvent(DownloadProcessingEventArgs e)
        {
            EventHandler<DownloadProcessingEventArgs> handler = Downloading;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        public event EventHandler OperationCanceled;

        void RaiseOperationCanceledEvent()
        {
            EventHandler handler = OperationCanceled;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }


        /// <summary>
        /// Cancellation goes through the worker, whose token the download gets.
        /// </summary>
        public void Cancel()
        {
            _asyncWorker.Cancel();
        }

    }
}
