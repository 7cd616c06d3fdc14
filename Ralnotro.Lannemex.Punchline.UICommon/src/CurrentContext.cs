/*
 * Keeps application-wide state in static members: the current root and account, a default date
 * range, the region tree, notification plumbing, filter templates and a conflict flag. The static
 * constructor creates the root object and registers the notification provider. Init must still be
 * called to build the region tree and load custom filter templates. Account loading is separate
 * and asynchronous: InitAccounts queries accounts under the root and passes each completion to a
 * callback. ClearCurrentAccount notifies subscribers before emptying the current account's
 * children.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ralnotro.Lannemex.Punchline.Entities;
using Ralnotro.Lannemex.Punchline.EntityProvider;
using Ralnotro.Lannemex.Punchline.EntityQuery;
using Ralnotro.Lannemex.Punchline.UICommon.Model;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public static class CurrentContext
    {
        #region Init
        public static void Init()
        {
            InitRegionContext();
            InitFilterTemplates();
        }

        /// <summary>
        /// Builds an Account query with Root as the parent type and an empty ID list, and forwards
        /// each QueryCompleted event from the manager to the callback; a null callback is allowed
        /// and simply ignores the result.
        /// </summary>
        public static void InitAccounts(Action<DistributeQueryResultEventArgs> action)
        {
            var manager = EntityQueryManagerFactory.GetQueryManager(EntityType.Account);
            var query = DistributeQueryBuilder.BuildQuery(EntityType.Account, EntityType.Root, new List<int>());
            manager.QueryCompleted += (sender, e) =>
                                               {
                                                   if (action != null)
                                                   {
                                                       action(e);
                                                   }                                                  
                                               };
            manager.Query(query, true);
        }
        #endregion

        #region Date

        /// <summary>
        /// Evaluated once at type initialization, so the default range runs from one month before
        /// the start-up day to the day before it; it does not move if the application stays open
        /// past midnight.
        /// </summary>
        private static DateTime _beginDate = DateTime.Today.AddMonths(-1);
        public static DateTime BeginDate
        {
            get { return _beginDate; }
            set{_beginDate = value;}
        }

        private static DateTime _endDate = DateTime.Today.AddDays(-1D);
        public static DateTime EndDate
        {
            get { return _endDate; }
            set{_endDate = value;}
        }

        #endregion

        #region 当前实体
        public static RootObject CurrentRootObject { get; set; }
        public static AccountObject CurrentAccount { get; set; }
        #endregion

        #region Region
        static readonly RegionContext _regionContext = new RegionContext();
        public static RegionContext RegionContext
        {
            get { return _regionContext; }
        }

        public static CurrentConflictContext CurrentConflictContext
        {
            get { return _currentConflictContext; }
        }

        /// <summary>
        /// Wraps every region first and links them in a second pass, so a child finds its parent
        /// whatever order Regions.All returns them in. Roots go to the top-level list; a non-root
        /// whose ParentID matches no region is left out of the tree entirely. Clearing Regions at
        /// the start keeps repeated calls from adding duplicates, and a null Regions.All leaves the
        /// list empty.
        /// </summary>
        private static void InitRegionContext()
        {
            var regions = Regions.All;
            var regionObjects = new List<RegionObject>();
            RegionContext.Regions.Clear();
            if (regions != null)
            {
                foreach (var region in regions)
                {
                    var regionObject = new RegionObject { Region = region };
                    regionObjects.Add(regionObject);
                }

                foreach (var regionObject in regionObjects)
                {
                    if (regionObject.Region.IsRoot)
                    {
                        RegionContext.Regions.Add(regionObject);
                    }
                    else
                    {
                        var parentRegion = regionObjects.FirstOrDefault(p => p.Region.ID == regionObject.Region.ParentID);
                        if (parentRegion != null)
                        {
                            regionObject.ParentRegion = parentRegion;
                            parentRegion.SubRegions.Add(regionObject);
                        }
                    }
                }
            }
        }
        #endregion

        #region NotifyManager
        private static NotifyManager _notifyManager = new NotifyManager();

        public static NotifyManager NotifyManager
        {
            get { return _notifyManager; }
        }

        static NotifyProvider _notifyProvider = new NotifyProvider();

        public static NotifyProvider NotifyProvider
        {
            get { return _notifyProvider; }
            // Assigning a provider only replaces this field; registration with NotifyManager
            // happens once, in the static constructor, with the initial instance.
            set { _notifyProvider = value; }
        }
        #endregion

        #region FilterTemplates
        private static void InitFilterTemplates()
        {
            FilterTemplateConfig.Instance.LoadCustomFilterTemplates();
        }

        public static ObservableCollection<FilterTemplateObject> FilterTemplates {
            get { return FilterTemplateConfig.Instance.RootFilterTemplates; }
        }
        #endregion

        #region Static Constructor
        /// <summary>
        /// Field initializers run before this body, so _notifyManager and _notifyProvider already
        /// exist when the provider is registered.
        /// </summary>
        static CurrentContext()
        {
            CurrentRootObject = new RootObject();
            NotifyManager.RegisterNotifyProvider(NotifyProvider);
        }
        #endregion

        #region CurrentAccountClear

        static readonly CurrentConflictContext _currentConflictContext = new CurrentConflictContext();

        public static event EventHandler CurrentAccountClear;

        /// <summary>
        /// Raises CurrentAccountClear with the account as sender before emptying its
        /// ChildEntityObjects, so handlers still see the children; CurrentAccount itself stays set,
        /// and nothing happens when it is null.
        /// </summary>
        public static void ClearCurrentAccount()
        {
            if (CurrentAccount != null)
            {
                if (CurrentAccountClear != null)
                {
                    CurrentAccountClear(CurrentAccount, EventArgs.Empty);
                }
                CurrentAccount.ChildEntityObjects.Clear();
            }
        }
        #endregion

    }
}
