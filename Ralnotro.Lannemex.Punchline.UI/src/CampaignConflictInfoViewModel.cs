/*
 * Shows which fields of a local Campaign differ from the server's copy and resolves the conflict
 * in one direction. LocalCampaign and ServerCampaign cast the two entity objects held by the base
 * view model, and each Is…Conflict flag compares one field between them. Because the flags are
 * computed on every read, OnServerVersionEntityChanged re-announces all of them whenever the
 * server copy is replaced. The keep-local and take-server overrides both go through
 * ResolveConflict, which hands the campaign to an EntityConflictResolveManager, then hides the
 * detail panel and reloads the entity once that manager reports completion.
 */
using System.Collections.Generic;
using Ralnotro.Lannemex.Punchline.Common;
using Ralnotro.Lannemex.Punchline.Entities;
using Ralnotro.Lannemex.Punchline.EntityConflict;
using Ralnotro.Lannemex.Punchline.EntityProvider;
using Ralnotro.Lannemex.Punchline.UICommon;

namespace Ralnotro.Lannemex.Punchline.UI
{
    public class CampaignConflictInfoViewModel : ConflictInfoViewModel
    {
        public CampaignConflictInfoViewModel(BaseEntityObject baseEntityObject)
            : base(baseEntityObject)
        {
        }

        /// <summary>
        /// Null when the local entity object does not hold a Campaign, which makes every conflict
        /// flag read false.
        /// </summary>
        private Campaign LocalCampaign
        {
            get { return this.EntityObject.Entity as Campaign; }
        }

        /// <summary>
        /// Null until a server version has been assigned, or when that version does not hold a
        /// Campaign.
        /// </summary>
        private Campaign ServerCampaign
        {
            get
            {
                if (this.ServerVersionEntityObject == null)
                {
                    return null;
                }
                else
                {
                    return this.ServerVersionEntityObject.Entity as Campaign;
                }
            }
        }

        /// <summary>
        /// The base handler runs first, and then each flag below is announced, because none of them
        /// has a backing field that could raise its own change.
        /// </summary>
        protected override void OnServerVersionEntityChanged()
        {
            base.OnServerVersionEntityChanged();

            this.OnPropertyChanged("IsNameConflict");
            this.OnPropertyChanged("IsStatusConflict");
            this.OnPropertyChanged("IsBudgetConflict");
            this.OnPropertyChanged("IsStartDateConflict");
            this.OnPropertyChanged("IsEndDateConflict");
            this.OnPropertyChanged("IsScheduleInfoConflict");
            this.OnPropertyChanged("IsRegionInfoConflict");
        }

        protected override void OnKeepLocal()
        {
            ResolveConflict(ConflictResolveOption.KeepLocal, ConflictResolveScopeOption.Self);
        }

        protected override void OnTakeServer()
        {
            ResolveConflict(ConflictResolveOption.TakeServer, ConflictResolveScopeOption.Self);
        }

        /// <summary>
        /// Uses a new manager on each call and a dictionary with a single key, so only the chosen
        /// option is sent, and its list holds just this campaign. The scope passed in by both
        /// callers is Self. The completion handler is attached before ResolveCampaigns runs, so a
        /// completion raised during that call is still seen. The handler then closes the detail
        /// view and reloads the entity object so that its resolved state is shown.
        /// </summary>
        private void ResolveConflict(ConflictResolveOption option, ConflictResolveScopeOption conflictResolveScopeOption)
        {
            EntityConflictResolveManager entityConflictResolveManager = new EntityConflictResolveManager(CurrentContext.NotifyManager);

            Dictionary<ConflictResolveOption, List<Campaign>> campaignOptions = new Dictionary<ConflictResolveOption, List<Campaign>>();

            campaignOptions[option] = new List<Campaign> { this.EntityObject.Entity as Campaign };

            entityConflictResolveManager.OperationCompleted += (sender, e) =>
                                                                   {
                                                                       this.IsDetailVisible = false;

                                                                       EntityLoader.Load(this.EntityObject);
                                                                   };
            entityConflictResolveManager.ResolveCampaigns(campaignOptions, conflictResolveScopeOption);
        }

        #region Conflict

        /// <summary>
        /// Each flag below returns false while either copy is missing, so the view shows no
        /// conflict before the server version arrives.
        /// </summary>
        public bool IsNameConflict
        {
            get
            {
                if (this.LocalCampaign == null || this.ServerCampaign == null)
                {
                    return false;
                }

                return this.LocalCampaign.Name != this.ServerCampaign.Name;
            }
        }

        public bool IsStatusConflict
        {
            get
            {
                if (this.LocalCampaign == null || this.ServerCampaign == null)
                {
                    return false;
                }

                return this.LocalCampaign.Status != this.ServerCampaign.Status;
            }
        }

        /// <summary>
        /// Null is handled on its own. Both null means no conflict, and both set means the values
        /// are compared. Exactly one null means a conflict, so a local budget of 100 against a
        /// server budget of null reads true.
        /// </summary>
        public bool IsBudgetConflict
        {
            get
            {
                if (this.LocalCampaign == null || this.ServerCampaign == null)
                {
                    return false;
                }

                if (this.LocalCampaign.Budget == null && this.ServerCampaign.Budget == null)
                {
                    return false;
                }

                if (this.LocalCampaign.Budget != null && this.ServerCampaign.Budget != null)
                {
                    return this.LocalCampaign.Budget != this.ServerCampaign.Budget;
                }

                return true;
            }
        }

        public bool IsStartDateConflict
        {
            get
            {
                if (this.LocalCampaign == null || this.ServerCampaign == null)
                {
                    return false;
                }

                return this.LocalCampaign.StartDate != this.ServerCampaign.StartDate;
            }
        }

        public bool IsEndDateConflict
        {
            get
            {
                if (this.LocalCampaign == null || this.ServerCampaign == null)
                {
                    return false;
                }

                return this.LocalCampaign.EndDate != this.ServerCampaign.EndDate;
            }
        }

        /// <summary>
        /// Compared with DetailsEqual instead of by reference. This assumes the local ScheduleInfo
        /// is non-null, because the method is called on it.
        /// </summary>
        public bool IsScheduleInfoConflict
        {
            get
            {
                if (this.LocalCampaign == null || this.ServerCampaign == null)
                {
                    return false;
                }

                return !this.LocalCampaign.ScheduleInfo.DetailsEqual(this.ServerCampaign.ScheduleInfo);
            }
        }

        /// <summary>
        /// Uses the same DetailsEqual comparison and the same non-null assumption, applied here to
        /// the local RegionInfo.
        /// </summary>
        public bool IsRegionInfoConflict
        {
            get
            {
                if (this.LocalCampaign == null || this.ServerCampaign == null)
                {
                    return false;
                }

                return !this.LocalCampaign.RegionInfo.DetailsEqual(this.ServerCampaign.RegionInfo);
            }
        }

        #endregion
    }
}
