/*
 * Shows and resolves a sync conflict for one ad group. Once the base class has loaded the server
 * copy, each Is...Conflict flag compares one field of the local group with it, and reads false
 * while either side is missing. Replacing the server copy re-raises all five flags. Keep-local and
 * take-server both call ResolveConflict, which hands the group to the resolve manager and, when
 * that completes, hides the details and reloads the entity.
 */
using System.Collections.Generic;
using Ralnotro.Lannemex.Punchline.Common;
using Ralnotro.Lannemex.Punchline.EntityConflict;
using Ralnotro.Lannemex.Punchline.EntityProvider;
using Ralnotro.Lannemex.Punchline.UICommon;
using Ralnotro.Lannemex.Punchline.Entities;
namespace Ralnotro.Lannemex.Punchline.UI
{
    public class AdGroupConflictInfoViewModel : ConflictInfoViewModel
    {
        public AdGroupConflictInfoViewModel(BaseEntityObject baseEntityObject)
            : base(baseEntityObject)
        {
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
        /// The map has one key, the chosen option, mapped to a one-item list holding this ad group,
        /// and scope None is passed through. On completion the details collapse and EntityObject is
        /// reloaded so the row shows the group as stored after resolution.
        /// </summary>
        private void ResolveConflict(ConflictResolveOption option, ConflictResolveScopeOption conflictResolveScopeOption)
        {
            EntityConflictResolveManager cm = new EntityConflictResolveManager(CurrentContext.NotifyManager);

            Dictionary<ConflictResolveOption, List<AdGroup>> resolveDic = new Dictionary<ConflictResolveOption, List<AdGroup>>();
            resolveDic[option] = new List<AdGroup>() { this.EntityObject.Entity as AdGroup };
            cm.OperationCompleted += (param0, param1) =>
            {
                IsDetailVisible = false;
                EntityLoader.Load(this.EntityObject);
            };
            cm.ResolveAdGroups(resolveDic, conflictResolveScopeOption);
        }

        /// <summary>
        /// Null if the wrapped entity is not an AdGroup, and then all flags read false.
        /// </summary>
        AdGroup LocalAdGroup
        {
            get
            {
                return EntityObject.Entity as AdGroup;
            }
        }

        /// <summary>
        /// Null until a server version has been loaded.
        /// </summary>
        AdGroup ServerAdGroup
        {
            get
            {
                if (ServerVersionEntityObject == null)
                    return null;
                return ServerVersionEntityObject.Entity as AdGroup;
            }
        }

        /// <summary>
        /// The flags are computed on read, so each flag name must be raised here for bindings to
        /// re-read it after a new server copy arrives.
        /// </summary>
        protected override void OnServerVersionEntityChanged()
        {
            base.OnServerVersionEntityChanged();
            OnPropertyChanged("IsNameConflict");
            OnPropertyChanged("IsStatusConflict");
            OnPropertyChanged("IsPriceConflict");
            OnPropertyChanged("IsNegativeKeywordsConflict");
            OnPropertyChanged("IsExactNegativeKeywordsConflict");
        }

        /// <summary>
        /// 名称是否冲突
        /// </summary>
        public bool IsNameConflict
        {
            get
            {
                if (LocalAdGroup == null || ServerAdGroup == null)
                {
                    return false;
                }
                // The name flag compares the two Name values as strings.
                return LocalAdGroup.Name != ServerAdGroup.Name;
            }
        }

        /// <summary>
        /// 状态是否冲突
        /// </summary>
        public bool IsStatusConflict
        {
            get
            {
                if (LocalAdGroup == null || ServerAdGroup == null)
                {
                    return false;
                }
                return LocalAdGroup.Status != ServerAdGroup.Status;
            }
        }

        /// <summary>
        /// AdGroup默认价格是否冲突
        /// </summary>
        public bool IsPriceConflict
        {
            get
            {
                if (LocalAdGroup == null || ServerAdGroup == null)
                {
                    return false;
                }
                // Example: a local price of 1.5 and a server price of 2.0 gives true.
                return LocalAdGroup.Price != ServerAdGroup.Price;
            }
        }

        /// <summary>
        /// 否定关键词是否冲突
        /// </summary>
        public bool IsNegativeKeywordsConflict
        {
            get
            {
                if (LocalAdGroup == null || ServerAdGroup == null)
                {
                    return false;
                }
                // The two negative-keyword collections are compared with DetailsEqual, and the
                // flag is true when that reports a difference.
                return !LocalAdGroup.NegativeKeywordsInfo.DetailsEqual(ServerAdGroup.NegativeKeywordsInfo);
            }
        }

        /// <summary>
        /// 精确否定关键词是否冲突
        /// </summary>
        public bool IsExactNegativeKeywordsConflict
        {
            get
            {
                if (LocalAdGroup == null || ServerAdGroup == null)
                {
                    return false;
                }
                // The same check for the exact negative keywords, which are held in a separate
                // collection with a separate flag.
                return !LocalAdGroup.ExactNegativeKeywordsInfo.DetailsEqual(ServerAdGroup.ExactNegativeKeywordsInfo);
            }
        }
    }
}
