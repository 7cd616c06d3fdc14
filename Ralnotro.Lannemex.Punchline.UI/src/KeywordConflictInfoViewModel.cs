/*
 * Mirrors the campaign conflict view model for a Keyword, comparing name, status, price, match
 * type and destination URL between the local and server copies. LocalKeyword and ServerKeyword
 * cast the base view model's entity objects, and each flag is recomputed on every read, so
 * OnServerVersionEntityChanged re-announces all five when the server copy changes. Both resolve
 * overrides route through ResolveConflict, which sends only this keyword with the chosen option
 * and refreshes the view once the manager completes.
 */
using System.Collections.Generic;
using Ralnotro.Lannemex.Punchline.Entities;
using Ralnotro.Lannemex.Punchline.EntityConflict;
using Ralnotro.Lannemex.Punchline.EntityProvider;
using Ralnotro.Lannemex.Punchline.UICommon;

namespace Ralnotro.Lannemex.Punchline.UI
{
    public class KeywordConflictInfoViewModel : ConflictInfoViewModel
    {
        public KeywordConflictInfoViewModel(BaseEntityObject baseEntityObject)
            : base(baseEntityObject)
        {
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
        /// Builds a dictionary with a single option key that maps to a one-item list. If the entity
        /// is not a Keyword, that list holds null. The handler is attached before ResolveKeywords
        /// so that an early completion is not missed, and it then hides the details and reloads the
        /// entity object.
        /// </summary>
        private void ResolveConflict(ConflictResolveOption option, ConflictResolveScopeOption conflictResolveScopeOption)
        {
            EntityConflictResolveManager entityConflictResolveManager = new EntityConflictResolveManager(CurrentContext.NotifyManager);
            Dictionary<ConflictResolveOption, List<Keyword>> keywordOptions = new Dictionary<ConflictResolveOption, List<Keyword>>();
            keywordOptions[option] = new List<Keyword> { this.EntityObject.Entity as Keyword };
            entityConflictResolveManager.OperationCompleted += (sender, e) =>
                                                                   {
                                                                       this.IsDetailVisible = false;

                                                                       EntityLoader.Load(this.EntityObject);
                                                                   };
            entityConflictResolveManager.ResolveKeywords(keywordOptions, conflictResolveScopeOption);
        }

        /// <summary>
        /// Null when the local entity object does not hold a Keyword, which makes every flag read
        /// false.
        /// </summary>
        private Keyword LocalKeyword
        {
            get { return this.EntityObject.Entity as Keyword; }
        }

        /// <summary>
        /// Null until a server version has been set, or when that version is not a Keyword.
        /// </summary>
        private Keyword ServerKeyword
        {
            get
            {
                if (this.ServerVersionEntityObject == null)
                {
                    return null;
                }
                else
                {
                    return this.ServerVersionEntityObject.Entity as Keyword;
                }
            }
        }

        /// <summary>
        /// Only these five flags are re-announced after the base handler runs. Any new flag must be
        /// added here as well, or the view will keep its old value.
        /// </summary>
        protected override void OnServerVersionEntityChanged()
        {
            base.OnServerVersionEntityChanged();

            this.OnPropertyChanged("IsNameConflict");
            this.OnPropertyChanged("IsStatusConflict");
            this.OnPropertyChanged("IsPriceConflict");
            this.OnPropertyChanged("IsMatchTypeConflict");
            this.OnPropertyChanged("IsDestinationUrlConflict");
        }

        #region Conflict

        /// <summary>
        /// Each flag returns false until both copies exist, and otherwise compares one field with
        /// !=.
        /// </summary>
        public bool IsNameConflict
        {
            get
            {
                if (this.LocalKeyword == null || this.ServerKeyword == null)
                {
                    return false;
                }

                return this.LocalKeyword.Name != this.ServerKeyword.Name;
            }
        }

        public bool IsStatusConflict
        {
            get
            {
                if (this.LocalKeyword == null || this.ServerKeyword == null)
                {
                    return false;
                }

                return this.LocalKeyword.Status != this.ServerKeyword.Status;
            }
        }

        public bool IsPriceConflict
        {
            get
            {
                if (this.LocalKeyword == null || this.ServerKeyword == null)
                {
                    return false;
                }

                return this.LocalKeyword.Price != this.ServerKeyword.Price;
            }
        }

        public bool IsMatchTypeConflict
        {
            get
            {
                if (this.LocalKeyword == null || this.ServerKeyword == null)
                {
                    return false;
                }

                return this.LocalKeyword.MatchType != this.ServerKeyword.MatchType;
            }
        }

        /// <summary>
        /// Compared with !=, so any difference in the text, even one of letter case only, counts as
        /// a conflict if the field is a string.
        /// </summary>
        public bool IsDestinationUrlConflict
        {
            get
            {
                if (this.LocalKeyword == null || this.ServerKeyword == null)
                {
                    return false;
                }

                return this.LocalKeyword.DestinationUrl != this.ServerKeyword.DestinationUrl;
            }
        }

        #endregion
    }
}
