namespace Ralnotro.Lannemex.Punchline.EntitySynchronization
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;

    using Ralnotro.Lannemex.Punchline.Common;
    using Ralnotro.Lannemex.Punchline.Entities;
    using Ralnotro.Lannemex.Punchline.SearchEngine;

    /// <summary>
    /// The account uploader.
    /// </summary>
    public class AccountUploader : EntityUploader, IEntityUploader
    {
        #region Constructors and Destructors

        /// <summary>Initializes a new instance of the <see cref="AccountUploader"/> class.</summary>
        public AccountUploader()
        {
            // Edit casts this field to AccountService, so a derived class that replaces it must
            // keep that type.
            this.service = new AccountService();
        }

        #endregion

        #region Public Methods and Operators

        /// <summary>The edit budget.</summary>
        /// <param name="account">The account.</param>
        /// <param name="newBudget">The new budget.</param>
        /// <param name="cancelToken">The cancel token.</param>
        public void EditBudget(Account account, double newBudget, CancellationToken cancelToken)
        {
            // A fresh service is used here, so this Failed handler never reaches the shared
            // instance that Edit subscribes to concurrently.
            var service = new AccountService();
            service.Failed += (sender, e) => account.Errors.AddRange(e.Errors);
            AccessTokenInfo tokenInfo = AccessTokenManager.GetAccessToken(account.Key, cancelToken);
            // The current tick count is passed as the per-request string, which gives each call a
            // distinct value.
            service.UpdateBudget(newBudget, tokenInfo.ApiKey, tokenInfo.AccessToken, DateTime.Now.Ticks.ToString(), cancelToken);
        }

        /// <summary>The add.</summary>
        /// <param name="accountKey">The account key.</param>
        /// <param name="entities">The entities.</param>
        /// <param name="cancelToken">The cancel token.</param>
        /// <returns>The list of long.</returns>
        public List<long> Add(int accountKey, IEnumerable<IEntity> entities, CancellationToken cancelToken)
        {
            throw new InvalidOperationException();
        }

        /// <summary>The edit.</summary>
        /// <param name="accountKey">The account key.</param>
        /// <param name="entities">The entities.</param>
        /// <param name="cancelToken">The cancel token.</param>
        /// <returns>The list of long.</returns>
        public List<long> Edit(int accountKey, IEnumerable<IEntity> entities, CancellationToken cancelToken)
        {
            // The sequence is enumerated again by every worker and once more for the return value,
            // so it must yield the same items in the same order each time.
            int totalCount = entities.Count();
            int threadCount = ThreadHelper.DetermineThreadNumber(totalCount);
            ThreadHelper.RunMultithreading(
                e =>
                    {
                        ThreadHelperContext context = (ThreadHelperContext)e;
                        // Each worker takes a contiguous slice of ceil(total/threads) items. For
                        // example, 10 entities on 3 threads gives slices of 4, 4 and 2, and worker
                        // 2 skips 8.
                        foreach (IEntity entity in
                            entities.Skip((int)Math.Ceiling(1.0 * totalCount / threadCount) * context.Index).Take(
                                (int)Math.Ceiling(1.0 * totalCount / threadCount)))
                        {
                            // Capturing a per-iteration copy binds the Failed handler to this
                            // entity and not to the loop variable.
                            IEntity current = entity;
                            cancelToken.ThrowIfCancellationRequested();

                            AccessTokenInfo tokenInfo = AccessTokenManager.GetAccessToken(accountKey, cancelToken);
                            EventHandler<FailedEventArgs> failedHandler = (sender, args) => current.Errors.AddRange(args.Errors);
                            // All workers subscribe to the same service instance at the same time.
                            // A failure raised while several handlers are attached is recorded on
                            // each of their entities.
                            this.service.Failed += failedHandler;

                            ((AccountService)this.service).UpdateBudget(
                                Convert.ToDouble((current as Account).Budget), tokenInfo.ApiKey, tokenInfo.AccessToken, DateTime.Now.Ticks.ToString(), cancelToken);
                            ((AccountService)this.service).UpdateExcludeIP(
                                (current as Account).ExcludeIP, tokenInfo.ApiKey, tokenInfo.AccessToken, DateTime.Now.Ticks.ToString(), cancelToken);

                            // This line is skipped if a call or cancellation throws, so the
                            // handler would then stay attached.
                            this.service.Failed -= failedHandler;
                        }

                        // Signalling the event tells RunMultithreading that this worker has
                        // finished. It is not reached when the loop throws.
                        context.AutoResetEvent.Set();
                    }, 
                cancelToken, 
                threadCount);

            // Every input ID is returned whether or not its calls failed; failures show up only in
            // each entity's Errors.
            return new List<long>(entities.Select(p => p.ID));
        }

        /// <summary>The remove.</summary>
        /// <param name="accountKey">The account key.</param>
        /// <param name="ids">The ids.</param>
        /// <param name="cancelToken">The cancel token.</param>
        /// <returns>The list of long.</returns>
        public List<long> Remove(int accountKey, IEnumerable<long> ids, CancellationToken cancelToken)
        {
            throw new InvalidOperationException();
        }

        #endregion

        #region Methods

        /// <summary>The get upload entities.</summary>
        /// <param name="accountKey">The account key.</param>
        /// <param name="sourceType">The source type.</param>
        /// <param name="entityKeys">The entity keys.</param>
        /// <param name="cancelToken">The cancel token.</param>
        /// <returns>The list of <see cref="IEntity"/>.</returns>
        public List<IEntity> GetUploadEntitiesByParent(
            int accountKey, EntityType sourceType, IEnumerable<int> entityKeys, CancellationToken cancelToken)
        {
            var account = AccessTokenManager.GetAccount(accountKey);

            // The account is offered for upload only when it was modified locally. The type and
            // keys arguments are ignored.
            return account.SyncStatus == SyncStatusType.LocalUpdated ? new List<IEntity> { account } : new List<IEntity>();
        }

        /// <summary>The get entities.</summary>
        /// <param name="accountKey">The account key.</param>
        /// <param name="entityType">The entity type.</param>
        /// <param name="entityKeys">The entity keys.</param>
        /// <param name="cancelToken">The cancel token.</param>
        /// <returns>The list of <see cref="IEntity"/>.</returns>
        public override List<IEntity> GetEntities(int accountKey, EntityType entityType, IEnumerable<int> entityKeys, CancellationToken cancelToken)
        {
            // The single account for the key is always returned, whatever the sync status, entity
            // type or keys.
            return new List<IEntity> { AccessTokenManager.GetAccount(accountKey) };
        }

        /// <summary>The validate parent id.</summary>
        /// <param name="entities">The entities.</param>
        public void ValidateParentID(IEnumerable<IEntity> entities)
        {
        }

        #endregion
    }
}
