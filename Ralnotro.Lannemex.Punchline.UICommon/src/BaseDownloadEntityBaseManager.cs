/*
 * Runs a download on a background worker and reports its list of entities back through events. A
 * subclass stores its inputs in fields, calls AsyncWorker.Run and implements DoDownload. The
 * worker's DoWork handler calls DoDownload, and the list it returns becomes the work result. When
 * the worker completes, the manager raises OperationCanceled or DownloadCompleted. It then raises
 * the query-finished notification, clears the entity object cache and the current account, and
 * posts a ConflictStatusChanged message. Progress events from the download center are passed on as
 * Downloading, with this manager as sender.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Ralnotro.Lannemex.Punchline.Entities;
using Ralnotro.Lannemex.Punchline.EntitySynchronization;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public abstract class BaseDownloadEntityBaseManager
    {
        readonly AsyncWorker _asyncWorker = new AsyncWorker(true);
        /// <summary>
        /// InitEventHandler subscribes Downloading on this field instance. Progress is therefore
        /// relayed only from it, even if a subclass overrides EntityDownloadCenter to return
        /// another center.
        /// </summary>
        readonly IEntityDownloadCenter _downloadCenter = new EntityDownloadCenter();
        readonly ProcessNotifier _processNotifier = new ProcessNotifier() ;

        public BaseDownloadEntityBaseManager()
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
        /// Subclasses read this in DoDownload. When true they call the center without a password;
        /// when false they look one up in AccountPassword.Passwords by account key.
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
                // The returned list becomes the worker result, which the completed handler casts
                // back to List<EntityBase>.
                e.Result = DoDownload();
            }
            catch (Exception)
            {
                // The finished notification is raised before rethrowing, so listeners that got the
                // start notification also get an end on failure.
                _processNotifier.RaiseQueryFinishedEvent();
                throw;
            }
        }

        protected abstract List<EntityBase> DoDownload();

        void _asyncWorker_RunWorkerCompleted(object sender, AsyncWorkerCompletedEventArgs e)
        {
            try
            {
                // The distribute query cache is cleared before either completion event is raised.
                DistributeQueryCache.Clear();
                if (e.Cancelled)
                {
                    RaiseOperationCanceledEvent();
                }
                else
                {
                    // The as-cast yields null if the result is not a List<EntityBase>, and
                    // subscribers then get EntityBases set to null.
                    var entityBases = e.Result as List<EntityBase>;
                    DoDownloadCompleted(entityBases);
                }
            }
            finally
            {
                // This block runs after whichever event was raised, even if a handler throws.
                // Cleanup and the ConflictStatusChanged notice therefore happen on both the
                // cancelled and completed paths.
                _processNotifier.RaiseQueryFinishedEvent();
                EntityObjectCache.Clear();
                if (CurrentContext.CurrentAccount != null)
                {
                    CurrentContext.ClearCurrentAccount();
                }
                CurrentContext.NotifyProvider.Notify(new NotifyMessage(NotifyMessageType.ConflictStatusChanged));
            }
        }

        void DoDownloadCompleted(List<EntityBase> entityBases)
        {
            // Copying the delegate first means the null check and the call use the same handler
            // list, even if a subscriber detaches between them.
            EventHandler<EntityBasesEventArgs> handler = DownloadCompleted;
            if (handler != null)
            {
                handler(this, new EntityBasesEventArgs{EntityBases = entityBases});
            }
        }


        public event EventHandler<EntityBasesEventArgs> DownloadCompleted;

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

        public void Cancel()
        {
            _asyncWorker.Cancel();
        }

    }

    public class EntityBasesEventArgs : EventArgs
    {
        public List<EntityBase> EntityBases { get; set; }
    } 

}
