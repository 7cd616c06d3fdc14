/*
 * Runs conflict resolution for accounts, campaigns, ad groups, keywords and ads on an AsyncWorker
 * background job, and reports the outcome through the inherited OperateCompleted and a notify
 * message. Each typed Resolve method converts its dictionary to IEntity lists and passes it to
 * ResolveConflict. ResolveConflict uses the shared IsOperateing flag to refuse a second run while
 * one is in progress, then starts the worker. On the worker, DoResolve reduces the entities to
 * their keys and hands them to the resolver for the entity type. The completion handler clears
 * DistributeQueryCache, reports the result or error, evicts entities now marked Deleted from
 * EntityObjectCache, and raises ConflictStatusChanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Diagnostics;
using System.Threading;
using Ralnotro.Lannemex.Punchline.Entities;
using Ralnotro.Lannemex.Punchline.EntityProvider;
using Ralnotro.Lannemex.Punchline.EntityConflict;

using Ralnotro.Lannemex.Punchline.Common;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    /// <summary>
    /// EntityConflictResolveManage
    /// </summary>
    public class EntityConflictResolveManager : EntityOperationManager, INotifyProvider<NotifyMessage>
    {
        /// <summary>
        /// Backing store for NotifyManager; it can be set to null through the property, which is
        /// why Notify checks it before use.
        /// </summary>
        private INotifyManager<NotifyMessage> _notifyManager;

        /// <summary>
        /// EntityConflictResolveManage 构造器
        /// </summary>
        public EntityConflictResolveManager(NotifyManager notifyManager)
        {
            // Debug.Assert only runs in debug builds, so a null manager still gets through in
            // release builds and Notify then does nothing.
            System.Diagnostics.Debug.Assert(notifyManager != null);
            this.NotifyManager = notifyManager;
        }

        /// <summary>
        /// 解除账户冲突
        /// </summary>
        /// <param name="conflictDic"></param>
        /// <param name="conflictResolveScopeOption"></param>
        /// <returns></returns>
        public bool ResolveAccounts(Dictionary<ConflictResolveOption, List<Account>> conflictDic, ConflictResolveScopeOption conflictResolveScopeOption)
        {
            // Every key in the input gets an entry here, so DoResolve can project each value
            // without meeting a null list; a null input yields an empty dictionary rather than a
            // null one.
            var newDic = new Dictionary<ConflictResolveOption, List<IEntity>>();
            if (conflictDic != null)
            {
                foreach (var p in conflictDic)
                {
                    // A null list becomes an empty one, e.g. {A: null, B: [account1]} becomes {A:
                    // [], B: [account1]}; the cast to IEntity lets all five typed overloads share
                    // ResolveConflict.
                    newDic[p.Key] = p.Value == null ? new List<IEntity>() : p.Value.Select(x => (IEntity)x).ToList();
                }
            }

            return this.ResolveConflict(newDic, EntityType.Account, conflictResolveScopeOption);
        }

        /// <summary>
        /// 解除计划冲突
        /// </summary>
        /// <param name="conflictDic"></param>
        /// <param name="conflictResolveScopeOption"></param>
        /// <returns></returns>
        public bool ResolveCampaigns(Dictionary<ConflictResolveOption, List<Campaign>> conflictDic, ConflictResolveScopeOption conflictResolveScopeOption)
        {
            var newDic = new Dictionary<ConflictResolveOption, List<IEntity>>();
            if (conflictDic != null)
            {
                foreach (var p in conflictDic)
                {
                    newDic[p.Key] = p.Value == null ? new List<IEntity>() : p.Value.Select(x => (IEntity)x).ToList();
                }
            }

            return this.ResolveConflict(newDic, EntityType.Campaign, conflictResolveScopeOption);
        }

        /// <summary>
        /// 解除组冲突
        /// </summary>
        /// <param name="conflictDic"></param>
        /// <param name="conflictResolveScopeOption"></param>
        /// <returns></returns>
        public bool ResolveAdGroups(Dictionary<ConflictResolveOption, List<AdGroup>> conflictDic, ConflictResolveScopeOption conflictResolveScopeOption)
        {
            var newDic = new Dictionary<ConflictResolveOption, List<IEntity>>();
            if (conflictDic != null)
            {
                foreach (var p in conflictDic)
                {
                    newDic[p.Key] = p.Value == null ? new List<IEntity>() : p.Value.Select(x => (IEntity)x).ToList();
                }
            }

            return this.ResolveConflict(newDic, EntityType.AdGroup, conflictResolveScopeOption);
        }

        /// <summary>
        /// 解除关键词冲突
        /// </summary>
        /// <param name="conflictDic"></param>
        /// <param name="conflictResolveScopeOption"></param>
        /// <returns></returns>
        public bool ResolveKeywords(Dictionary<ConflictResolveOption, List<Keyword>> conflictDic, ConflictResolveScopeOption conflictResolveScopeOption)
        {
            var newDic = new Dictionary<ConflictResolveOption, List<IEntity>>();
            if (conflictDic != null)
            {
                foreach (var p in conflictDic)
                {
                    newDic[p.Key] = p.Value == null ? new List<IEntity>() : p.Value.Select(x => (IEntity)x).ToList();
                }
            }

            return this.ResolveConflict(newDic, EntityType.Keyword, conflictResolveScopeOption);
        }

        /// <summary>
        /// 解除创意冲突
        /// </summary>
        /// <param name="conflictDic"></param>
        /// <param name="conflictResolveScopeOption"></param>
        /// <returns></returns>
        public bool ResolveAds(Dictionary<ConflictResolveOption, List<Ad>> conflictDic, ConflictResolveScopeOption conflictResolveScopeOption)
        {
            var newDic = new Dictionary<ConflictResolveOption, List<IEntity>>();
            if (conflictDic != null)
            {
                foreach (var p in conflictDic)
                {
                    newDic[p.Key] = p.Value == null ? new List<IEntity>() : p.Value.Select(x => (IEntity)x).ToList();
                }
            }

            return this.ResolveConflict(newDic, EntityType.Ad, conflictResolveScopeOption);
        }

        /// <summary>
        /// Returns false only when another operation is already running; otherwise it returns true
        /// as soon as the worker has started, before resolution finishes, so the real outcome
        /// arrives later through OperateCompleted.
        /// </summary>
        private bool ResolveConflict(Dictionary<ConflictResolveOption, List<IEntity>> conflictDic, EntityType entityType, ConflictResolveScopeOption conflictResolveScopeOption)
        {
            try
            {
                // IsOperateing is shared with the base class; while it is set, a second call does
                // nothing and returns false.
                if (!IsOperateing)
                {
                    // The typed wrappers always pass a dictionary; a null one gives true with no
                    // work done and leaves the flag unset.
                    if (conflictDic != null)
                    {
                        this.IsOperateing = true;
                        var asyncWorker = new AsyncWorker(true);
                        asyncWorker.DoWork += (sender, e) =>
                        {
                            try
                            {
                                // Raises the start signal on the worker before resolution begins;
                                // the matching finished signal is raised in the catch below or in
                                // the completion handler's finally.
                                this.ProcessNotifier.RaiseProQueryEvent();
                                this.DoResolve(conflictDic, entityType, asyncWorker, conflictResolveScopeOption, e);
                            }
                            catch (Exception)
                            {
                                this.ProcessNotifier.RaiseQueryFinishedEvent();
                                // Rethrown after the finished signal so the exception is not
                                // swallowed inside the work handler.
                                throw;
                            }
                        };
                        asyncWorker.RunWorkerCompleted += (sender, e) =>
                        {
                            try
                            {
                                // The query cache is cleared on both the success and error paths,
                                // before results are reported.
                                DistributeQueryCache.Clear();
                                if (e.Error == null)
                                {
                                    // e.Result is whatever the work handler left in
                                    // DoWorkEventArgs.Result, and DoResolve assigns nothing to it.
                                    this.OperateCompleted(new ResultEventArgs()
                                    {
                                        Result = e.Result,
                                        HasError = false,
                                        Error = e.Error
                                    });
                                }
                                else
                                {
                                    this.OperateCompleted(new ResultEventArgs()
                                    {
                                        Result = null,
                                        HasError = true,
                                        Error = e.Error
                                    });
                                }
                            }
                            finally
                            {
                                // This runs in finally, so the flag is cleared even if
                                // OperateCompleted throws, and the manager accepts the next call.
                                this.IsOperateing = false;
                                // Runs after resolution, so it reads each entity's ConflictStatus
                                // as it stands once the work is done.
                                this.RemoveDeletedEntities(conflictDic);
                                this.ProcessNotifier.RaiseQueryFinishedEvent();
                                this.Notify(new NotifyMessage(NotifyMessageType.ConflictStatusChanged));
                            }
                        };
                        asyncWorker.Run();
                    }
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception)
            {
                // Covers failures while the worker is being set up or started, so a failed start
                // does not leave IsOperateing set and block later calls.
                this.IsOperateing = false;
                throw;
            }
        }

        /// <summary>
        /// Walks every list in the dictionary, skipping null lists and null entities, and evicts
        /// each entity whose ConflictStatus is Deleted from EntityObjectCache by its EntityType and
        /// Key.
        /// </summary>
        private void RemoveDeletedEntities(Dictionary<ConflictResolveOption, List<IEntity>> conflictDic)
        {
            if (conflictDic != null)
            {
                foreach (var p in conflictDic)
                {
                    if (p.Value != null)
                    {
                        foreach (var e in p.Value)
                        {
                            if (e != null && e.ConflictStatus == ConflictStatusType.Deleted)
                            {
                                EntityObjectCache.Remove(e.EntityType, e.Key);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 执行解除操作
        /// </summary>
        /// <param name="entityBases"></param>
        /// <param name="entityType"></param>
        /// <param name="asyncWorker"></param>
        /// <param name="args"></param>
        protected override void DoOperate(IEnumerable<EntityBase> entityBases, EntityType entityType, AsyncWorker asyncWorker, DoWorkEventArgs args)
        {

        }

        /// <summary>
        /// 执行解除操作
        /// </summary>
        /// <param name="entityBases"></param>
        /// <param name="entityType"></param>
        /// <param name="asyncWorker"></param>
        /// <param name="conflictResolveScopeOption"></param>
        /// <param name="args"></param>
        private void DoResolve(Dictionary<ConflictResolveOption, List<IEntity>> entityBases, EntityType entityType, AsyncWorker asyncWorker, ConflictResolveScopeOption conflictResolveScopeOption, DoWorkEventArgs args)
        {
            // Gets a resolver for the entity type, and its progress events are forwarded to this
            // manager's listeners through entityProvider_AddProcessing.
            IEntityConflict entityConflict = EntityConflictFactory.GetEntityConflict(entityType);
            entityConflict.ResolveProcessing += new EventHandler<ProcessingEventArgs>(this.entityProvider_AddProcessing);

            // Reduces entities to keys per option; for example, option A mapped to entities with
            // keys 5 and 7 becomes A mapped to [5, 7].
            var keyValueList = entityBases.ToDictionary(x => x.Key, x => x.Value.Select(p => p.Key).AsEnumerable());
            // The worker's cancellation token is passed in, so cancelling the AsyncWorker reaches
            // the resolver.
            entityConflict.ResolveConflict(keyValueList, conflictResolveScopeOption, asyncWorker.CancellationTokenSource.Token);
        }

        /// <summary>
        /// Forwards resolver progress unchanged through RaiseProcessingEvent.
        /// </summary>
        private void entityProvider_AddProcessing(object sender, ProcessingEventArgs e)
        {
            this.RaiseProcessingEvent(e);
        }

        /// <summary>
        /// 通知管理器
        /// </summary>
        public INotifyManager<NotifyMessage> NotifyManager
        {
            get { return this._notifyManager; }
            set { this._notifyManager = value; }
        }

        /// <summary>
        /// 触发通知消息
        /// </summary>
        /// <param name="message"></param>
        public void Notify(NotifyMessage message)
        {
            // Skips silently when no manager is set.
            if (this.NotifyManager != null)
            {
                this.NotifyManager.Nofity(message);
            }
        }
    }
}
