/*
 * Account provider built on the shared EntityProvider base: it reports EntityType.Account, lists
 * the Account fields open to editing, and passes Add on to the base class. Remove is routed to
 * RemovPermanently instead of the base Remove. ResolveParent and ValidateExcess are left empty, so
 * for accounts no parent lookup and no excess validation is done.
 */
using System.Collections.Generic;
using Ralnotro.FileParser;
using Ralnotro.Lannemex.Punchline.DataAccess;
using Ralnotro.Lannemex.Punchline.Entities;
using System.Data.SQLite;
using System.Threading;
using Ralnotro.Lannemex.Punchline.Common;

namespace Ralnotro.Lannemex.Punchline.EntityProvider
{
    /// <summary>
    /// Represents Account EntityProvider
    /// </summary>
    internal class AccountEntityProvider : EntityProvider
    {
        protected override EntityType EntityType
        {
            get { return EntityType.Account; }
        }

        /// <summary>
        /// Adds no account-specific defaults; whatever the base class sets is all an account gets.
        /// </summary>
        protected override void SetDefaultValue(IEntity entity)
        {
            base.SetDefaultValue(entity);
        }

        public override string[] GetEditFields()
        {
            // A new array is built on each call, so a caller that changes it does not affect later
            // calls; every name carries the "Account." prefix.
            return new[]
                       {
                               "Account.IsSavePassword",
                               "Account.DisplayName",
                               "Account.Budget",
                               "Account.Resources",
                               "Account.AllowDomain",
                               "Account.ExcludeIP",
                               "Account.ModifiedDate",
                               "Account.SyncErrorCode",
                               "Account.SyncStatus",
                               "Account.IsAuthorized"
                       };
        }

        public override List<IEntity> Add(IEnumerable<IEntity> entities, CancellationToken cancelToken)
        {
            entities.Everyone(p =>
                                  {
                                      var acc = p as Account;
                                      acc.IsSavePassword = (p as Account).IsSavePassword;
                                      acc.Password = (p as Account).Password;
                                  });

            // Persistence, error and conflict handling are left to the base Add, which receives
            // the same entity sequence.
            return base.Add(entities, cancelToken);
        }

        public override List<IEntity> Remove(IEnumerable<IEntity> entities, CancellationToken cancelToken)
        {
            // Accounts skip the base Remove path and go straight to permanent removal from the
            // database.
            return RemovPermanently(entities, cancelToken);
        }

        /// <summary>
        /// Empty body: nothing is looked up or generated, whatever autoGenerateParent is.
        /// </summary>
        public override void ResolveParent(int accountKey, IEnumerable<IEntity> entities, CancellationToken token,
                                           SQLiteTransaction transaction, bool autoGenerateParent = true)
        {
        }

        /// <summary>
        /// Empty body, so no excess check is made for accounts.
        /// </summary>
        protected override void ValidateExcess(IEnumerable<IEntity> entities, CancellationToken cancelToken)
        {
        }
    }
}
