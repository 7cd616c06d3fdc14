using System;
using System.Collections.Generic;
using System.ComponentModel;

using Ralnotro.Lannemex.Punchline.Entities;

using Ralnotro.Lannemex.Punchline.EntityConflict;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    /// <summary>
    /// Subset conflict query manager
    /// </summary>
    public class SubsetConflictQueryManagerByID
    {
        #region Constants and Fields

        /// <summary>
        /// The async worker
        /// </summary>
        private readonly AsyncWorker _asyncWorker = new AsyncWorker(true);

        /// <summary>
        /// The notifier
        /// </summary>
        private readonly ProcessNotifier _processNotifier = new ProcessNotifier();

        /// <summary>
        /// The checker is chosen once per entity type and is kept for the life of this instance.
        /// </summary>
        private readonly IEntityConflict _entityConflict;

        /// <summary>
        /// DoWork takes its arguments from these fields, so they always hold the values of the most
        /// recent Query call.
        /// </summary>
        private int _accountKey;
        private IEnumerable<long> _entityIDs;
        private EntityType _entityType;

        #endregion

        #region Constructors and Destructor

        /// <summary>
        /// Initializes a new instance of the SubsetConflictQueryManagerByID class.
        /// </summary>
        public SubsetConflictQueryManagerByID(EntityType entityType)
        {
            _entityType = entityType;
            // The checker is fixed here by the entity type given to the constructor.
            _entityConflict = EntityConflictFactory.GetEntityConflict(_entityType);
            // Handlers are attached once, at construction, so each completed run reaches
            // OnQueryCompleted exactly once.
            InitEventHandler();
        }

        private void InitEventHandler()
        {
            AsyncWorker.DoWork += AsyncWorker_DoWork;
            AsyncWorker.RunWorkerCompleted += AsyncWorker_RunWorkerCompleted;
            AsyncWorker.Processing += AsyncWorker_Processing;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the notifier.
        /// </summary>
        public ProcessNotifier ProcessNotifier
        {
            get { return _processNotifier; }
        }

        /// <summary>
        /// Gets the async worker.
        /// </summary>
        protected AsyncWorker AsyncWorker
        {
            get { return _asyncWorker; }
        }

        /// <summary>
        /// Gets the entity conflict.
        /// </summary>
        protected IEntityConflict EntityConflict
        {
            get { return _entityConflict; }
        }

        /// <summary>
        /// Gets the type of the entity.
        /// </summary>
        /// <value>
        /// The type of the entity.
        /// </value>
        public EntityType EntityType
        {
            get { return _entityType; }
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Handles the Processing event of the asyncWorker control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void AsyncWorker_Processing(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Handles the RunWorkerCompleted event of the asyncWorker control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="AsyncWorkerCompletedEventArgs"/> instance containing the event data.</param>
        private void AsyncWorker_RunWorkerCompleted(object sender, AsyncWorkerCompletedEventArgs e)
        {
            // The finished notification sits in finally so it is raised even if a CheckCompleted
            // handler throws.
            try
            {
                OnQueryCompleted(e);
            }
            finally
            {
                ProcessNotifier.RaiseQueryFinishedEvent();
            }
        }

        /// <summary>
        /// Called when [query completed].
        /// </summary>
        /// <param name="args">The RunWorkerCompletedEventArgs instance containing the event data.</param>
        protected void OnQueryCompleted(RunWorkerCompletedEventArgs args)
        {
            // Any result that is not a Dictionary<int, bool>, including null, reaches handlers as
            // a null SubsetConflictCheckResult.
            RaiseCheckCompletedEvent(args.Cancelled || args.Error != null ? null : args.Result as Dictionary<int, bool>);
        }

        /// <summary>
        /// Handles the DoWork event of the asyncWorker control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.ComponentModel.DoWorkEventArgs"/> instance containing the event data.</param>
        private void AsyncWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // The start notification is raised here as well as in Query, so subscribers receive it
            // twice for each query.
            try
            {
                ProcessNotifier.RaiseProQueryEvent();
                e.Result = DoQuery(_accountKey, _entityIDs);
            }
            catch (Exception)
            {
                // Listeners are told the query ended before the exception is rethrown, so a failed
                // query still sends a finished notification.
                ProcessNotifier.RaiseQueryFinishedEvent();
                throw;
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Starts the query.
        /// </summary>
        /// <param name="accountKey">The account key.</param>
        /// <param name="entityIDs">The entity IDs.</param>
        public void Query(int accountKey, IEnumerable<long> entityIDs)
        {
            // These are saved for DoWork, which takes no arguments of its own.
            _accountKey = accountKey;
            _entityIDs = entityIDs;
           
            // The start notification is raised before the worker runs, so listeners see it before
            // any result arrives.
            ProcessNotifier.RaiseProQueryEvent();
            AsyncWorker.Run();
        }

        /// <summary>
        /// Does the query.
        /// </summary>
        /// <param name="accountKey">The account key.</param>
        /// <param name="entityIDs">The entity IDs.</param>
        /// <returns></returns>
        protected object DoQuery(int accountKey, IEnumerable<long> entityIDs)
        {
            // The worker's cancellation token is passed on, so Cancel can stop a check that is
            // already running.
            return
                EntityConflict.CheckSubsetConflict(accountKey, entityIDs, AsyncWorker.CancellationTokenSource.Token);
        }

        /// <summary>
        /// Cancels this instance.
        /// </summary>
        public void Cancel()
        {
            if (AsyncWorker != null)
            {
                AsyncWorker.Cancel();
            }
        }
        #endregion

        #region Events

        /// <summary>
        /// Occurs when [check completed].
        /// </summary>
        public event EventHandler<SubsetConflictCheckEventArgs> CheckCompleted;

        /// <summary>
        /// Raises the check completed event.
        /// </summary>
        /// <param name="result">The result.</param>
        private void RaiseCheckCompletedEvent(Dictionary<int, bool> result)
        {
            if (CheckCompleted != null)
            {
                CheckCompleted(this, new SubsetConflictCheckEventArgs { SubsetConflictCheckResult = result });
            }
        }

        #endregion
    }
}
