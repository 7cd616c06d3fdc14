/*
 * Shows and resolves a sync conflict for one ad. Once the base class has loaded the server copy,
 * each Is...Conflict flag compares one field of the local ad with it, and reads false while either
 * side is missing. Replacing the server copy re-raises all five flags. Keep-local and take-server
 * both call ResolveConflict, which hands the ad to the resolve manager and, when that completes,
 * hides the details and reloads the entity.
 */
using System.Collections.Generic;
using Ralnotro.Lannemex.Punchline.Common;
using Ralnotro.Lannemex.Punchline.EntityConflict;
using Ralnotro.Lannemex.Punchline.EntityProvider;
using Ralnotro.Lannemex.Punchline.UICommon;
using Ralnotro.Lannemex.Punchline.Entities;
namespace Ralnotro.Lannemex.Punchline.UI
{
    public class AdConflictInfoViewModel : ConflictInfoViewModel
    {
        public AdConflictInfoViewModel(BaseEntityObject baseEntityObject)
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
        /// The dictionary has one key, the chosen option, mapped to a one-item list holding this
        /// ad, and scope None is passed through. The completion handler collapses the details and
        /// reloads EntityObject so the row shows the ad as stored after resolution.
        /// </summary>
        private void ResolveConflict(ConflictResolveOption option, ConflictResolveScopeOption conflictResolveScopeOption)
        {
            EntityConflictResolveManager cm = new EntityConflictResolveManager(CurrentContext.NotifyManager);

            Dictionary<ConflictResolveOption, List<Ad>> resolveDic = new Dictionary<ConflictResolveOption, List<Ad>>();
            resolveDic[option] = new List<Ad>() { this.EntityObject.Entity as Ad };
            cm.OperationCompleted += (param0, param1) =>
            {
                IsDetailVisible = false;
                EntityLoader.Load(this.EntityObject);
            };
            cm.ResolveAds(resolveDic, conflictResolveScopeOption);
        }

        /// <summary>
        /// Null if the wrapped entity is not an Ad, and then all flags read false.
        /// </summary>
        Ad LocalAd
        {
            get
            {
                return EntityObject.Entity as Ad;
            }
        }

        /// <summary>
        /// Null until a server version has been loaded.
        /// </summary>
        Ad ServerAd
        {
            get
            {
                if (ServerVersionEntityObject == null)
                    return null;
                return ServerVersionEntityObject.Entity as Ad;
            }
        }

        /// <summary>
        /// Every flag name must be raised here, because a flag that is not listed keeps a stale
        /// value in its bindings after the server copy changes.
        /// </summary>
        protected override void OnServerVersionEntityChanged()
        {
            base.OnServerVersionEntityChanged();
            OnPropertyChanged("IsNameConflict");
            OnPropertyChanged("IsStatusConflict");
            OnPropertyChanged("IsDescription1Conflict");
            OnPropertyChanged("IsDestinationUrlConflict");
            OnPropertyChanged("IsDisplayUrlConflict");
        }



        /// <summary>
        /// 名称是否冲突
        /// </summary>
        public bool IsNameConflict
        {
            get
            {
                if (LocalAd == null || ServerAd == null)
                {
                    return false;
                }
                // The name flag compares Title. For example, local "Spring sale" against server
                // "Summer sale" gives true.
                return LocalAd.Title != ServerAd.Title;
            }
        }

        /// <summary>
        /// 状态是否冲突
        /// </summary>
        public bool IsStatusConflict
        {
            get
            {
                if (LocalAd == null || ServerAd == null)
                {
                    return false;
                }
                // The status flag compares the two Status values directly.
                return LocalAd.Status != ServerAd.Status;
            }
        }

        /// <summary>
        /// 创意描述是否冲突
        /// </summary>
        public bool IsDescription1Conflict
        {
            get
            {
                if (LocalAd == null || ServerAd == null)
                {
                    return false;
                }
                return LocalAd.Description1 != ServerAd.Description1;
            }
        }

        /// <summary>
        /// 目标url是否冲突
        /// </summary>
        public bool IsDestinationUrlConflict
        {
            get
            {
                if (LocalAd == null || ServerAd == null)
                {
                    return false;
                }
                return LocalAd.DestinationUrl != ServerAd.DestinationUrl;
            }
        }

        /// <summary>
        /// True when the display URLs differ, with the same null guard as the flags above.
        /// </summary>
        public bool IsDisplayUrlConflict
        {
            get
            {
                if (LocalAd == null || ServerAd == null)
                {
                    return false;
                }
                return LocalAd.DisplayUrl != ServerAd.DisplayUrl;
            }
        }
    }
}
