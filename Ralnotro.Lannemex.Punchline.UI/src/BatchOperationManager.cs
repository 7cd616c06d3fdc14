/*
 * Runs a batch upload of pasted text for one entity type on an AsyncWorker. Per-entity progress
 * from the provider's add and edit events is passed back to the calling thread's synchronization
 * context. On completion the query cache is cleared, then either the cancel event or a completion
 * event carrying an upload result is raised. Finally the finished notice and an
 * account-structure-changed message are sent in every case. Cancel stops the most recent run.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Ralnotro.Lannemex.Punchline.Entities;
using Ralnotro.Lannemex.Punchline.Enviroment;
using Ralnotro.Lannemex.Punchline.EntityProvider;
using Ralnotro.Lannemex.Punchline.EntityQuery;
using Ralnotro.Lannemex.Punchline.UICommon;

namespace Ralnotro.Lannemex.Punchline.UI
{
    /// <summary>
    /// 批量操作：在后台线程把粘贴的文本交给实体提供者的 Upload（解析、新增或修改），
    /// 处理进度经 BatchOperateProcessing 报告，完成后经 BatchOperateCompleted 交出上传结果。
    /// </summary>
    public class BatchOperationManager
    {
        private readonly EntityType _entityType;
        private readonly ProcessNotifier _processNotifier = new ProcessNotifier();
        /// <summary>
        /// Holds only the latest worker; each BatchOpearte call overwrites it, so Cancel targets
        /// that run.
        /// </summary>
        private AsyncWorker _asyncWorker;

        public BatchOperationManager(EntityType entityType)
        {
            _entityType = entityType;
        }

        public ProcessNotifier ProcessNotifier
        {
            get { return _processNotifier; }
        }

        public event EventHandler<UploadCompletedEventArgs> BatchOperateCompleted;

        public event EventHandler<EntityProcessingEventArgs> BatchOperateProcessing;

        public event EventHandler OperationCanceled;

        /// <summary>
        /// 批量操作
        /// </summary>
        public void BatchOpearte(int accountKey, string inputContent, UploadParameters parameter, bool isContainsHeader)
        {
            var provider = EntityProviderFactory.GetEntityProvider(_entityType);
            // 进度事件在工作线程上发出，转回调用线程再报告
            var context = SynchronizationContext.Current;
            // Without a captured context, progress is raised directly on the worker thread.
            EventHandler<EntityProcessingEventArgs> onProcessing = (sender, e) =>
                {
                    if (context != null)
                    {
                        context.Post(state => RaiseBatchOperateProcessingEvent(e), null);
                    }
                    else
                    {
                        RaiseBatchOperateProcessingEvent(e);
                    }
                };
            _asyncWorker = new AsyncWorker(true);
            // The local copy keeps the lambdas tied to this run's worker and token even if a later
            // call overwrites the field.
            var asyncWorker = _asyncWorker;
            asyncWorker.DoWork += (sender, e) =>
                {
                    // The start notice is raised from inside DoWork, not before Run.
                    _processNotifier.RaiseProQueryEvent();
                    // Handlers are attached only for this upload and removed in finally, even when
                    // Upload throws, so later use of the same provider instance does not report
                    // into this manager.
                    provider.AddProcessing += onProcessing;
                    provider.EditProcessing += onProcessing;
                    try
                    {
                        e.Result = provider.Upload(accountKey, inputContent, asyncWorker.CancellationTokenSource.Token, parameter, isContainsHeader);
                    }
                    finally
                    {
                        provider.AddProcessing -= onProcessing;
                        provider.EditProcessing -= onProcessing;
                    }
                };
            asyncWorker.RunWorkerCompleted += (sender, e) =>
                {
                    try
                    {
                        // The cache is cleared on every outcome, cancel and error included, so
                        // later queries do not serve data from before the upload.
                        DistributeQueryCache.Clear();
                        if (e.Cancelled)
                        {
                            RaiseOperationCanceledEvent();
                        }
                        else
                        {
                            // On error, a substitute result with UnknownError and an empty Results
                            // list is sent, so completion handlers still get a result object.
                            var result = e.Error == null
                                             ? e.Result as EntityProvider.UploadResult
                                             : new EntityProvider.UploadResult { ErrorCode = ErrorCode.UnknownError, Results = new List<EntityResult>() };
                            RaiseBatchOperateCompletedEvent(result);
                        }
                    }
                    finally
                    {
                        // Placed in finally so the finished notice and the structure-changed
                        // message go out even if a completion or cancel handler throws.
                        _processNotifier.RaiseQueryFinishedEvent();
                        CurrentContext.NotifyProvider.Notify(new NotifyMessage(NotifyMessageType.AccountStructureChanged));
                    }
                };
            asyncWorker.Run();
        }

        public void Cancel()
        {
            // Calling Cancel before any batch run does nothing.
            if (_asyncWorker != null)
            {
                _asyncWorker.Cancel();
            }
        }

        private void RaiseBatchOperateProcessingEvent(EntityProcessingEventArgs args)
        {
            // Copying the delegate first avoids a race with an unsubscribe between the null check
            // and the call.
            var handler = BatchOperateProcessing;
            if (handler != null)
            {
                handler(this, args);
            }
        }

        private void RaiseBatchOperateCompletedEvent(EntityProvider.UploadResult result)
        {
            var handler = BatchOperateCompleted;
            if (handler != null)
            {
                handler(this, new UploadCompletedEventArgs { Result = result });
            }
        }

        private void RaiseOperationCanceledEvent()
        {
            var handler = OperationCanceled;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }
}
