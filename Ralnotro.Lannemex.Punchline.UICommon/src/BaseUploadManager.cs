/*
 * Runs an account upload on a background AsyncWorker and reports progress, completion or
 * cancellation through events and notify messages. Each concrete manager stores its query in a
 * field and calls AsyncWorker.Run. The worker thread then enters AsyncWorkerDoWork, which raises
 * the start notice and calls the subclass's DoUpload. DoUpload passes the account key, optionally
 * a stored password, and the worker's cancellation token to the shared IEntityUploadCenter.
 * Progress from the upload center is re-raised as Uploading. When the worker finishes, the
 * completion handler clears caches and the current account and broadcasts AccountStructureChanged,
 * whatever the outcome.
 */
using System;
using System.Collections.Generic;
using Ralnotro.Lannemex.Punchline.Entities;
using Ralnotro.Lannemex.Punchline.EntityConflict;
using System.ComponentModel;
using Ralnotro.Lannemex.Punchline.EntityQuery;
using Ralnotro.Lannemex.Punchline.Enviroment;
using Ralnotro.Lannemex.Punchline.EntityProvider;
using Ralnotro.Lannemex.Punchline.EntitySynchronization;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    /// <summary>
    /// 上传管理类，用于实现上传操作。
    /// </summary>
    public abstract class BaseUploadManager :INotifyProvider<NotifyMessage>
    {
        /// <summary>
        /// 用于实现在子线程中上传数据
        /// </summary>
        private readonly AsyncWorker _asyncWorker = new AsyncWorker(false);
        /// <summary>
        /// Raises the start notice before DoUpload. It raises the finished notice from the
        /// completion handler, and also from AsyncWorkerDoWork when DoUpload throws.
        /// </summary>
        private readonly ProcessNotifier _processNotifier = new ProcessNotifier();
        /// <summary>
        /// Uploading is subscribed on this field in InitEventHandler, so an override of
        /// EntityUplaodCenter that returns a different center does not get its progress forwarded.
        /// </summary>
        private readonly IEntityUploadCenter _uploadCenter = new EntityUploadCenter();

        /// <summary>
        /// Every instance registers with the global notify center, before the worker and
        /// upload-center handlers are attached.
        /// </summary>
        public BaseUploadManager()
        {
            //在构造函数中向全局环境的通知中心注册。
            CurrentContext.NotifyManager.RegisterNotifyProvider(this);
            InitEventHandler();
        }

        /// <summary>
        /// Wires the worker's work and completion callbacks and the upload center's progress event
        /// to this instance; the constructor runs it, so it is done before any AsyncWorker.Run.
        /// </summary>
        private void InitEventHandler()
        {
            _asyncWorker.RunWorkerCompleted += AsyncWorkerRunWorkerCompleted;
            _asyncWorker.DoWork += AsyncWorkerDoWork;
            _uploadCenter.Uploading += UploadCenterUploading;
        }

        /// <summary>
        /// Subclasses call Upload through this property; the overloads they use differ by whether a
        /// password and a SourceType or TargetType are passed.
        /// </summary>
        protected virtual IEntityUploadCenter EntityUplaodCenter
        {
            get { return _uploadCenter; }
        }

        protected AsyncWorker AsyncWorker
        {
            get { return _asyncWorker; }
        }

        protected ProcessNotifier ProcessNotifier
        {
            get { return _processNotifier; }
        }

        /// <summary>
        /// Chooses the Upload overload in each subclass: when true the password argument is
        /// omitted, when false the password is read from AccountPassword.Passwords by the query's
        /// account key.
        /// </summary>
        public bool IsSavePassword
        {
            get;
            set;
        } 

        /// <summary>
        /// 在子线程中进行后台的数据上传
        /// </summary>
        /// <param name="sender">此事件的拥有者.</param>
        /// <param name="e">一个包含此异步处理所需数据的<see cref="System.ComponentModel.DoWorkEventArgs"/> 实例</param>
        private void AsyncWorkerDoWork(object sender, DoWorkEventArgs e)
        {
            // On success the finished notice is left to the completion handler.
            try
            {
                _processNotifier.RaiseProQueryEvent();
                DoUpload();
            }
            catch (Exception)
            {
                // The finished notice is raised before rethrowing so listeners can close their
                // progress state; the rethrow hands the exception back to the worker.
                _processNotifier.RaiseQueryFinishedEvent();
                throw;
            }
        }

        /// <summary>
        /// Called on the worker thread; implementations read their stored query and pass
        /// AsyncWorker.CancellationTokenSource.Token so that Cancel can reach the upload center.
        /// </summary>
        protected abstract void DoUpload();

        /// <summary>
        /// 当此子线程执行完成后执行.
        /// </summary>
        /// <param name="sender">此事件的拥有者.</param>
        /// <param name="e">一个包含事件所需数据的<see cref="AsyncWorkerCompletedEventArgs"/> 实例</param>
        private void AsyncWorkerRunWorkerCompleted(object sender, AsyncWorkerCompletedEventArgs e)
        {
            try
            {
                DistributeQueryCache.Clear();
                // Only Cancelled selects the branch, so a completion whose args carry an Error
                // still goes to DoUploadCompleted, and UploadCompleted subscribers must inspect
                // the args themselves.
                if (e.Cancelled)
                {
                    RaiseOperationCancelEvent();
                }
                else
                {
                    DoUploadCompleted(e);
                }
            }
            finally
            {
                // The finally block runs even if a subscriber throws. It raises the finished
                // notice, clears the object cache, drops the current account and broadcasts on
                // CurrentContext.NotifyProvider after every completion, cancellation included.
                _processNotifier.RaiseQueryFinishedEvent();
                EntityObjectCache.Clear();
                if (CurrentContext.CurrentAccount != null)
                {
                    CurrentContext.ClearCurrentAccount();
                }

                CurrentContext.NotifyProvider.Notify(new NotifyMessage(NotifyMessageType.AccountStructureChanged));
            }
        }

        /// <summary>
        /// On a completion that is not cancelled, two AccountStructureChanged messages go out: this
        /// one through the instance's NotifyManager, and the one in the completion handler's
        /// finally block through CurrentContext.NotifyProvider.
        /// </summary>
        protected void DoUploadCompleted(AsyncCompletedEventArgs args)
        {
            RaiseUploadCompletedEvent(args);
            Notify(new NotifyMessage(NotifyMessageType.AccountStructureChanged));
        }

        /// <summary>
        /// 当上传后执行.
        /// </summary>
        public event EventHandler<AsyncCompletedEventArgs> UploadCompleted;

        /// <summary>
        /// 触发上传完成事件.
        /// </summary>
        /// <param name="args">包含事件数据的<see cref="System.ComponentModel.AsyncCompletedEventArgs"/>实例.</param>
        private void RaiseUploadCompletedEvent(AsyncCompletedEventArgs args)
        {
            if (UploadCompleted != null)
            {
                UploadCompleted(this, args);
            }
        }

        /// <summary>
        /// Re-raises upload-center progress with this manager, not the center, as the sender.
        /// </summary>
        private void UploadCenterUploading(object sender, UploadProcessingEventArgs e)
        {
            RaiseUploadingEvent(e);
        }

        public event EventHandler<UploadProcessingEventArgs> Uploading;

        private void RaiseUploadingEvent(UploadProcessingEventArgs e)
        {
            if (Uploading!=null)
            {
                Uploading(this, e);
            }
        }

        /// <summary>
        /// 取消操作
        /// </summary>
        public void Cancel()
        {
            // Only signals the worker; DoUpload stops early only where the upload center observes
            // the token it was given.
            _asyncWorker.Cancel();
        }

        /// <summary>
        /// 操作被取消的时候发生.
        /// </summary>
        public event EventHandler OperationCanceled;

        /// <summary>
        /// 操作被取消的时候发生.
        /// </summary>
        private void RaiseOperationCancelEvent()
        {
            if (OperationCanceled != null)
            {
                OperationCanceled(this, EventArgs.Empty);
            }
        }

        public INotifyManager<NotifyMessage> NotifyManager
        {
            get;
            set;
        }

        /// <summary>
        /// Does nothing while NotifyManager is null; this class never assigns the property, it is
        /// only settable from outside.
        /// </summary>
        public void Notify(NotifyMessage message)
        {
            if (this.NotifyManager != null)
            {
                this.NotifyManager.Nofity(message);
            }
        }


    }

    #region CommonUpload
    /// <summary>
    /// 上传管理类，用于实现上传的操作。
    /// </summary>
    public class CommonUploadManager:BaseUploadManager
    {
        /// <summary>
        /// Kept in a field because DoUpload takes no arguments and runs later on the worker thread;
        /// calling Upload again before completion replaces it.
        /// </summary>
        UploadQuery _uploadQuery;
        public void Upload(UploadQuery uploadQuery)
        {
            _uploadQuery = uploadQuery;
            AsyncWorker.Run();
        }

        /// <summary>
        /// Passes the stored query's account key, source type and source keys, adding the stored
        /// password when IsSavePassword is false.
        /// </summary>
        protected override void DoUpload()
        {
            if (IsSavePassword)
            {
                EntityUplaodCenter.Upload(_uploadQuery.AccountKey, _uploadQuery.SourceType, _uploadQuery.SourceKeys, AsyncWorker.CancellationTokenSource.Token);
            }
            else
            {
                EntityUplaodCenter.Upload(_uploadQuery.AccountKey, AccountPassword.Passwords[_uploadQuery.AccountKey], _uploadQuery.SourceType, _uploadQuery.SourceKeys, AsyncWorker.CancellationTokenSource.Token);
            }
        }
    }

    /// <summary>
    /// Common base for the query types; UploadManagerFactory picks a manager by which subclass it
    /// receives.
    /// </summary>
    public abstract class BaseUploadQuery
    {
        protected BaseUploadQuery()
        { }
    }

    public class UploadQuery:BaseUploadQuery
    {
        /// <summary>
        /// 账户的账户ID
        /// </summary>
        public int AccountKey
        {
            get;
            set;
        }

        public EntityType SourceType
        {
            get;
            set;
        }

        public EntityType TargetType { get; set;
        }

        /// <summary>
        /// 源对象的键值集合。
        /// </summary>
        public IEnumerable<int> SourceKeys
        {
            get;
            set;
        }
    }


    #endregion

    #region UploadAll
    public class UploadAllQuery : BaseUploadQuery
    {
        /// <summary>
        /// 账户的账户ID
        /// </summary>
        public int AccountKey
        {
            get;
            set;
        }
    }

    public class UploadAllManager : BaseUploadManager
    {
        UploadAllQuery _uploadAllQuery;
        public void Upload(UploadAllQuery uploadAllQuery)
        {
            _uploadAllQuery = uploadAllQuery;
            AsyncWorker.Run();
        }

        /// <summary>
        /// Passes only the account key, with no entity type or key list, and adds the stored
        /// password when IsSavePassword is false.
        /// </summary>
        protected override void DoUpload()
        {
            if (IsSavePassword)
            {
                EntityUplaodCenter.Upload(_uploadAllQuery.AccountKey, AsyncWorker.CancellationTokenSource.Token);
            }
            else
            {
                EntityUplaodCenter.Upload(_uploadAllQuery.AccountKey, AccountPassword.Passwords[_uploadAllQuery.AccountKey], AsyncWorker.CancellationTokenSource.Token);
            }
        }
    }
    #endregion

    #region UploadAllOfTargetType
    public class UploadAllOfTargetTypeQuety : BaseUploadQuery
    {
        public int AccountKey
        {
            get;
            set;
        }

        public EntityType TargetType
        {
            get;
            set;
        }
    }

    public class UploadAllOfTargetTypeManager : BaseUploadManager
    {
        UploadAllOfTargetTypeQuety _uploadAllOfTargetTypeQuety;
        public void Upload(UploadAllOfTargetTypeQuety uploadAllOfTargetTypeQuety)
        {
            _uploadAllOfTargetTypeQuety = uploadAllOfTargetTypeQuety;
            AsyncWorker.Run();
        }

        /// <summary>
        /// Passes the account key and TargetType, adding the stored password when IsSavePassword is
        /// false.
        /// </summary>
        protected override void DoUpload()
        {
            if (IsSavePassword)
            {
                EntityUplaodCenter.Upload(_uploadAllOfTargetTypeQuety.AccountKey, _uploadAllOfTargetTypeQuety.TargetType, AsyncWorker.CancellationTokenSource.Token);
            }
            else
            {
                EntityUplaodCenter.Upload(_uploadAllOfTargetTypeQuety.AccountKey, AccountPassword.Passwords[_uploadAllOfTargetTypeQuety.AccountKey], _uploadAllOfTargetTypeQuety.TargetType, AsyncWorker.CancellationTokenSource.Token);
            }
        }
    }
    #endregion
}
