/*
 * Base view model for one entity's sync-conflict row. It holds the local entity, lazily created
 * commands whose enabled state and captions follow the entity's conflict status, and server and
 * backup copies that are fetched on demand. A listener given this instance calls
 * OnSourcePropertyChanged when the entity changes, and that refreshes the commands. OnCompare
 * toggles IsDetailVisible, raises SetDetailVisible and, only when opening, queries the server and
 * backup versions, whose results arrive through QueryCompleted handlers. Subclasses supply
 * OnKeepLocal and OnTakeServer and override OnServerVersionEntityChanged to re-raise their
 * field-level conflict flags.
 */
using System;
using System.ComponentModel;
using System.Linq;
using Ralnotro.Lannemex.Punchline.Common;
using Ralnotro.Lannemex.Punchline.DataAccess;
using Ralnotro.Lannemex.Punchline.EntityProvider;
using Ralnotro.Lannemex.Punchline.EntityQuery;
using Ralnotro.Lannemex.Punchline.UICommon;
using Ralnotro.Lannemex.Punchline.Entities;
using Ralnotro.Lannemex.Punchline.Metadata;
namespace Ralnotro.Lannemex.Punchline.UI
{
    public abstract class ConflictInfoViewModel : BaseViewModel, IHandlePropertyChanged
    {
        #region Fields
        private BaseEntityObject _entityObject;
        private VisualCommand _keepLocalCommmand;
        private BaseEntityObject _serverVersionEntityObject;
        private VisualCommand _takeServerCommmand;
        private VisualCommand _compareCommand;
        private bool _isDetailVisible;
        private VisualCommand _closeCommmand;
        /// <summary>
        /// Created with this instance, then attached to the current EntityObject and detached when
        /// that entity is replaced.
        /// </summary>
        private PropertyChangedWeakEventListener<ConflictInfoViewModel> _propertyChangedWeakEventListener;
        private BaseEntityObject _backupEntityObject;
        #endregion

        protected abstract void OnKeepLocal();
        protected abstract void OnTakeServer();

        /// <summary>
        /// InitEventHandler must run first, because the EntityObject setter calls Init and Detach
        /// on the listener, which would otherwise still be null.
        /// </summary>
        public ConflictInfoViewModel(BaseEntityObject baseEntityObject)
        {
            InitEventHandler();
            EntityObject = baseEntityObject;
        }

        private void InitEventHandler()
        {
            _propertyChangedWeakEventListener = new PropertyChangedWeakEventListener<ConflictInfoViewModel>(this);
        }

        public BaseEntityObject EntityObject
        {
            get { return _entityObject; }
            // Private, so the shown code fixes the entity at construction. On a change the
            // listener moves from the old entity to the new one, then the compare command's state
            // and the take-server caption are refreshed, and reading those commands creates them
            // if needed.
            private set
            {
                if (_entityObject != value)
                {
                    if (_entityObject != null)
                    {
                        _propertyChangedWeakEventListener.Detach();
                    }
                    _entityObject = value;
                    if (_entityObject != null)
                    {
                        _propertyChangedWeakEventListener.Init(_entityObject);
                    }
                    OnPropertyChanged("EntityObject");
                    RefreshCompareCommandStatus();
                    RefreshTakeServerCommandDisplayName();
                }
            }
        }

        /// <summary>
        /// Any property change on the entity re-evaluates all three command states and the
        /// take-server caption, since they depend on its conflict status.
        /// </summary>
        private void EntityObjectPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RefreshCompareCommandStatus();
            RefreshKeepLocalCommandStatus();
            RefreshTakeServerCommandStatus();
            RefreshTakeServerCommandDisplayName();
        }

        public BaseEntityObject BackupEntityObject
        {
            get { return _backupEntityObject; }
            protected set
            {
                if (_backupEntityObject != value)
                {
                    _backupEntityObject = value;
                    OnPropertyChanged("BackupEntityObject");
                }
            }
        }

        /// <summary>
        /// Set from LoadServerVersion. A real change raises the property and then
        /// OnServerVersionEntityChanged so subclass flags are re-read, while assigning the same
        /// instance again does nothing.
        /// </summary>
        public BaseEntityObject ServerVersionEntityObject
        {
            get { return _serverVersionEntityObject; }
            protected set
            {
                if (_serverVersionEntityObject != value)
                {
                    _serverVersionEntityObject = value;
                    OnPropertyChanged("ServerVersionEntityObject");
                    OnServerVersionEntityChanged();
                }
            }
        }

        public bool IsDetailVisible
        {
            get { return _isDetailVisible; }
            set
            {
                if (_isDetailVisible != value)
                {
                    _isDetailVisible = value;
                    OnPropertyChanged("IsDetailVisible");
                }
            }
        }

        protected virtual void OnServerVersionEntityChanged()
        {
        }

        /// <summary>
        /// Created on first read and refreshed at once so the button state matches the entity's
        /// current status.
        /// </summary>
        public VisualCommand KeepLocalCommmand
        {
            get
            {
                if (_keepLocalCommmand == null)
                {
                    _keepLocalCommmand = new VisualCommand(OnKeepLocal, false);
                    RefreshKeepLocalCommandStatus();
                }
                return _keepLocalCommmand;
            }
        }

        public VisualCommand TakeServerCommmand
        {
            get
            {
                if (_takeServerCommmand == null)
                {
                    _takeServerCommmand = new VisualCommand(OnTakeServer, false);
                    RefreshTakeServerCommandStatus();
                }
                return _takeServerCommmand;
            }
        }

        public VisualCommand CompareCommand
        {
            get
            {
                if (_compareCommand == null)
                {
                    _compareCommand = new VisualCommand(OnCompare, false);
                    RefreshCompareCommandStatus();
                }
                return _compareCommand;
            }
        }

        /// <summary>
        /// Unlike the other three commands, this one gets no refresh step after creation.
        /// </summary>
        public VisualCommand CloseCommmand
        {
            get
            {
                if (_closeCommmand == null)
                {
                    _closeCommmand = new VisualCommand(OnClose);
                }
                return _closeCommmand;
            }
        }

        /// <summary>
        /// 响应命令之前，需要让冲突视图展开的操作；
        /// 比如账户帐户属性冲突，响应之前，需要让冲突视图展开；关闭时也发出，让宿主收起
        /// </summary>
        public event EventHandler SetDetailVisible;

        /// <summary>
        /// Raises SetDetailVisible so a host can expand (or, after a close, collapse) the conflict
        /// view to match IsDetailVisible.
        /// </summary>
        protected virtual void OnIsDetailVisible()
        {
            EventHandler handler = SetDetailVisible;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Example: with the details closed, the first call sets IsDetailVisible to true, raises
        /// the event and starts both loads. A second call sets it to false, raises the event and
        /// loads nothing.
        /// </summary>
        protected virtual void OnCompare()
        {
            IsDetailVisible = !IsDetailVisible;
            OnIsDetailVisible();
            if (IsDetailVisible)
            {
                LoadServerVersion();
                LoadBackupVersion();
            }
        }

        /// <summary>
        /// Unlike OnCompare's toggle this always collapses, and it still raises the event so the
        /// host collapses as well.
        /// </summary>
        protected virtual void OnClose()
        {
            IsDetailVisible = false;
            OnIsDetailVisible();
        }

        /// <summary>
        /// Asks for every field of the entity type's backup table, whose name is the type name plus
        /// "_Backup" (for a type name Ad, "Ad_Backup"). The query uses the backup perspective, no
        /// statistics, no total count and an empty filter group. Only the first returned object
        /// becomes BackupEntityObject, and an empty or null result leaves the previous value.
        /// Animation calls bracket the query.
        /// </summary>
        public virtual void LoadBackupVersion()
        {
            var conflictQueryManager = EntityQueryManagerFactory.GetConflictQueryManager(EntityObject.EntityType);
            var distributeQuery = DistributeQueryBuilder.BuildQuery(EntityObject.EntityType, EntityObject);
            distributeQuery.ReturnFieldNames =
                new System.Collections.Generic.List<string>(
                    Ralnotro.Lannemex.Punchline.Metadata.FieldMetadata.FieldsInTables[
                        EntityDataAccessCache.EntityTypeNames[this.EntityObject.EntityType] + "_Backup"].Select(
                            p => p.FieldName));
            distributeQuery.StatisticNames = new System.Collections.Generic.List<string>();
            distributeQuery.PerspectiveType = PerspectiveType.Backup;
            distributeQuery.WithRelativeEntityName = false;
            distributeQuery.GetTotalCount = false;
            distributeQuery.Filter = new FilterGroup();
            distributeQuery.Filter.Filters = new System.Collections.Generic.List<IFilter>();
            conflictQueryManager.ProcessNotifier.PreQuery += (param0, param1) => BeginAnimation();
            conflictQueryManager.ProcessNotifier.QueryFinished += (param0, param1) => EndAnimation();
            conflictQueryManager.QueryCompleted += delegate(object sender, DistributeQueryResultEventArgs e)
            {
                if (e.Result.EntityObjects != null)
                {
                    BaseEntityObject baseEntity = e.Result.EntityObjects.FirstOrDefault();
                    if (baseEntity != null)
                    {
                        BackupEntityObject = EntityObjectGenerater.Generate(baseEntity.Entity);
                    }
                }
            };
            conflictQueryManager.Query(distributeQuery, true);
        }



        /// <summary>
        /// With no entity the server copy is cleared, which also re-raises the subclass flags if a
        /// copy was set. Otherwise the conflict perspective is queried for the type's conflict
        /// fields, and the first result, wrapped by EntityObjectGenerater, becomes
        /// ServerVersionEntityObject. No result leaves the old copy in place.
        /// </summary>
        protected virtual void LoadServerVersion()
        {
            if (EntityObject != null)
            {
                var conflictQueryManager = EntityQueryManagerFactory.GetConflictQueryManager(EntityObject.EntityType);
                var distributeQuery = DistributeQueryBuilder.BuildQuery(EntityObject.EntityType, EntityObject);
                distributeQuery.ReturnFieldNames =
                    QueryInfoProvider.GetEntityConflictQueryProperties(this.EntityObject.EntityType);
                distributeQuery.StatisticNames = new System.Collections.Generic.List<string>();
                distributeQuery.PerspectiveType = PerspectiveType.Conflict;
                distributeQuery.WithRelativeEntityName = false;
                conflictQueryManager.ProcessNotifier.PreQuery += (param0, param1) => BeginAnimation();
                conflictQueryManager.ProcessNotifier.QueryFinished += (param0, param1) => EndAnimation();
                conflictQueryManager.QueryCompleted += delegate(object sender, DistributeQueryResultEventArgs e)
                {
                    if (e.Result.EntityObjects != null)
                    {
                        BaseEntityObject baseEntity = e.Result.EntityObjects.FirstOrDefault();
                        if (baseEntity != null)
                        {
                            ServerVersionEntityObject = EntityObjectGenerater.Generate(baseEntity.Entity);
                        }
                    }
                };
                conflictQueryManager.Query(distributeQuery, true);
            }
            else
            {
                ServerVersionEntityObject = null;
            }
        }

        protected virtual void RefreshKeepLocalCommandStatus()
        {
            // Keeping the local copy is allowed only for status Diff.
            KeepLocalCommmand.RaiseCanExecute((EntityObject != null) && EntityObject.Entity.ConflictStatus == ConflictStatusType.Diff);
        }

        protected virtual void RefreshTakeServerCommandStatus()
        {
            // Always enabled, while the caption set below changes with the status.
            TakeServerCommmand.RaiseCanExecute(true);
        }

        protected virtual void RefreshCompareCommandStatus()
        {
            // Compare is enabled for Diff or Duplicate, so for example it is disabled for Deleted.
            CompareCommand.RaiseCanExecute((EntityObject != null) &&
               (EntityObject.Entity.ConflictStatus == ConflictStatusType.Diff
                || EntityObject.Entity.ConflictStatus == ConflictStatusType.Duplicate)
               );
        }

        protected virtual void RefreshTakeServerCommandDisplayName()
        {
            // Diff and SameChange share one caption, and Deleted and Duplicate each get their own.
            // Any other status leaves the caption unchanged.
            switch (EntityObject.Entity.ConflictStatus)
            {
                case ConflictStatusType.Diff:
                case ConflictStatusType.SameChange:
                    TakeServerCommmand.DisplayName = "保留最新版本";
                    break;
                case ConflictStatusType.Deleted:
                    TakeServerCommmand.DisplayName = "接受删除";
                    break;
                case ConflictStatusType.Duplicate:
                    TakeServerCommmand.DisplayName = "接受新建";
                    break;
            }
        }

        #region IHandlePropertyChanged Members

        /// <summary>
        /// Forwards entity property notifications to EntityObjectPropertyChanged so the commands
        /// are refreshed.
        /// </summary>
        public void OnSourcePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            EntityObjectPropertyChanged(sender, e);
        }
        #endregion
    }
}
