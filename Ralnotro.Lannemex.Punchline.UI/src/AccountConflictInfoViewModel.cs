/*
 * Shows and resolves a sync conflict for one account by comparing the local account with the
 * server copy that the base class loads. Per-field conflict flags are exposed for binding.
 * Keep-local and take-server both go through ResolveConflict, which hands the account to a resolve
 * manager and, when that completes, hides the details and reloads the entity.
 */
using System.Collections.Generic;
using Ralnotro.Lannemex.Punchline.Common;
using Ralnotro.Lannemex.Punchline.EntityConflict;
using Ralnotro.Lannemex.Punchline.EntityProvider;
using Ralnotro.Lannemex.Punchline.UICommon;
using Ralnotro.Lannemex.Punchline.Entities;
namespace Ralnotro.Lannemex.Punchline.UI
{
    public class AccountConflictInfoViewModel : ConflictInfoViewModel
    {
        public AccountConflictInfoViewModel(BaseEntityObject baseEntityObject)
            : base(baseEntityObject)
        {
        }

        /// <summary>
        /// Null when the wrapped entity is not an Account, and then every conflict flag below reads
        /// false.
        /// </summary>
        Account LocalAccount
        {
            get
            {
                return EntityObject.Entity as Account;
            }
        }

        /// <summary>
        /// Null until the base class has loaded a server version.
        /// </summary>
        Account ServerAccount
        {
            get
            {
                if (ServerVersionEntityObject == null)
                    return null;
                return ServerVersionEntityObject.Entity as Account;
            }
        }

        /// <summary>
        /// The flags are computed on read from ServerAccount, so bindings only pick up new values
        /// if their names are raised here each time the server copy is replaced.
        /// </summary>
        protected override void OnServerVersionEntityChanged()
        {
            base.OnServerVersionEntityChanged();
            OnPropertyChanged("IsBudgetConflict");
            OnPropertyChanged("IsExcludIPsConflict");
        }

        protected override void OnKeepLocal()
        {
            ResolveConflict(ConflictResolveOption.Local, ConflictResolveScopeOption.None);
        }

        protected override void OnTakeServer()
        {
            ResolveConflict(ConflictResolveOption.Server, ConflictResolveScopeOption.None);
        }

        /// <summary>
        /// Builds a map with a single key, the chosen option, holding a one-item list with this
        /// account, and passes scope None through. The completion handler collapses the details and
        /// reloads EntityObject so the row shows the entity as stored after resolution.
        /// </summary>
        private void ResolveConflict(ConflictResolveOption option, ConflictResolveScopeOption conflictResolveScopeOption)
        {
            EntityConflictResolveManager cm = new EntityConflictResolveManager(CurrentContext.NotifyManager);

            Dictionary<ConflictResolveOption, List<Account>> resolveDic = new Dictionary<ConflictResolveOption, List<Account>>();
            resolveDic[option] = new List<Account>() { this.EntityObject.Entity as Account };
            cm.OperationCompleted += (param0, param1) =>
            {
                IsDetailVisible = false;
                EntityLoader.Load(this.EntityObject);
            };
            cm.ResolveAccounts(resolveDic, conflictResolveScopeOption);
        }

        /// <summary>
        /// 预算是否冲突
        /// </summary>
        public bool IsBudgetConflict
        {
            get
            {
                if (LocalAccount == null || ServerAccount == null)
                {
                    return false;
                }
                // Example: a local budget of 100 and a server budget of 120 gives true, and equal
                // budgets give false.
                return LocalAccount.Budget != ServerAccount.Budget;
            }
        }

        /// <summary>
        /// 排除ip
        /// </summary>
        public bool IsExcludIPsConflict
        {
            get
            {
                if (LocalAccount == null || ServerAccount == null)
                {
                    return false;
                }
                // The two excluded-IP collections are compared with DetailsEqual, and the flag is
                // true when that reports a difference.
                return !LocalAccount.ExcludeIPInfos.DetailsEqual(ServerAccount.ExcludeIPInfos);
            }
        }
    }
}
