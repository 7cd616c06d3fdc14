using System;

using System.Collections.Generic;

using Ralnotro.Lannemex.Punchline.Entities;
using Ralnotro.Lannemex.Punchline.EntityConflict;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    /// <summary>
    /// Subset conflict query manager
    /// </summary>
    public class SubsetConflictQueryManager : BaseConflictQueryManager
    {
        #region Constructors and Destructor

        /// <summary>
        /// Initializes a new instance of the SubsetConflictQueryManager class.
        /// </summary>
        public SubsetConflictQueryManager(EntityType entityType)
            : base(entityType)
        {
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Called when [query completed].
        /// </summary>
        /// <param name="args">The RunWorkerCompletedEventArgs instance containing the event data.</param>
        protected override void OnQueryCompleted(System.ComponentModel.RunWorkerCompletedEventArgs args)
        {
            // Any result that is not a Dictionary<int, bool>, including null, reaches
            // CheckCompleted handlers as a null SubsetConflictCheckResult.
            RaiseCheckCompletedEvent(args.Cancelled || args.Error != null ? null : args.Result as Dictionary<int, bool>);
        }

        #endregion

        /// <summary>
        /// Does the query.
        /// </summary>
        /// <param name="entityKeys">The entity keys.</param>
        /// <returns></returns>
        protected override object DoQuery(IEnumerable<int> entityKeys)
        {
            // The worker's own token is passed, so cancelling the worker can stop a running check.
            return EntityConflict.CheckSubsetConflict(entityKeys, AsyncWorker.CancellationTokenSource.Token);
        }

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
            // The event is raised only when at least one handler is subscribed.
            if (CheckCompleted != null)
            {
                CheckCompleted(this, new SubsetConflictCheckEventArgs { SubsetConflictCheckResult = result });
            }
        }

        #endregion
    }
}
