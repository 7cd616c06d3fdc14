/*
 * Runs a conflict query for a set of entity keys off the UI thread. Query stores the keys, raises
 * PreQuery on ProcessNotifier and starts the shared background AsyncWorker. The worker's DoWork
 * handler passes the stored keys to the derived DoQuery and puts its return value in Result. On
 * completion, the arguments go to OnQueryCompleted, and QueryFinished is raised afterwards even if
 * that override throws. EntityConflict is resolved once from the entity type in the constructor,
 * for derived classes to use.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

using Ralnotro.Lannemex.Punchline.Entities;
using Ralnotro.Lannemex.Punchline.EntityConflict;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    /// <summary>
    /// Base of the conflict query managers: runs DoQuery on an AsyncWorker for the given entity
    /// keys and hands the worker's result to OnQueryCompleted (as SubsetConflictQueryManagerByID
    /// does for entity IDs).
    /// </summary>
    public abstract class BaseConflictQueryManager
    {
        #region Constants and Fields

        /// <summary>
        /// A background thread, so a running query does not keep the process alive at exit.
        /// </summary>
        private readonly AsyncWorker _asyncWorker = new AsyncWorker(true);

        private readonly ProcessNotifier _processNotifier = new ProcessNotifier();

        private readonly IEntityConflict _entityConflict;

        private readonly EntityType _entityType;

        /// <summary>
        /// Set by Query and read on the worker thread when DoWork runs; it is one field, not a copy
        /// per run.
        /// </summary>
        private IEnumerable<int> _entityKeys;

        #endregion

        #region Constructors and Destructor

        protected BaseConflictQueryManager(EntityType entityType)
        {
            _entityType = entityType;
            _entityConflict = EntityConflictFactory.GetEntityConflict(_entityType);
            _asyncWorker.DoWork += AsyncWorker_DoWork;
            _asyncWorker.RunWorkerCompleted += AsyncWorker_RunWorkerCompleted;
        }

        #endregion

        #region Properties

        public ProcessNotifier ProcessNotifier
        {
            get { return _processNotifier; }
        }

        protected AsyncWorker AsyncWorker
        {
            get { return _asyncWorker; }
        }

        protected IEntityConflict EntityConflict
        {
            get { return _entityConflict; }
        }

        public EntityType EntityType
        {
            get { return _entityType; }
        }

        #endregion

        #region Event Handlers

        private void AsyncWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            e.Result = DoQuery(_entityKeys);
        }

        private void AsyncWorker_RunWorkerCompleted(object sender, AsyncWorkerCompletedEventArgs e)
        {
            try
            {
                // The args carry Error or Cancelled from the worker. Overrides need to check these
                // before reading Result, which throws in those cases.
                OnQueryCompleted(e);
            }
            finally
            {
                ProcessNotifier.RaiseQueryFinishedEvent();
            }
        }

        protected virtual void OnQueryCompleted(RunWorkerCompletedEventArgs args)
        {
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// The list is stored, not copied, and enumerated later on the worker thread.
        /// </summary>
        public void Query(List<int> entityKeys)
        {
            _entityKeys = entityKeys;
            ProcessNotifier.RaiseProQueryEvent();
            AsyncWorker.Run();
        }

        protected abstract object DoQuery(IEnumerable<int> entityKeys);

        public void Cancel()
        {
            // Only signals the worker's token source. DoQuery is not handed a token, but it can
            // read AsyncWorker.CancellationTokenSource. Completion still arrives, with Cancelled
            // true unless DoQuery threw something other than a cancellation.
            AsyncWorker.Cancel();
        }

        #endregion
    }
}
