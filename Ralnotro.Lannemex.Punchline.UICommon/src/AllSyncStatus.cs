/*
 * Exposes four sync states as a read-only collection of DisplaySyncStatus items, with one lazily
 * created shared instance: UpToDate, DownloadConflict, LocalNew and LocalDeleted.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Ralnotro.Lannemex.Punchline.Entities;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public class AllSyncStatus : ReadOnlyCollection<DisplaySyncStatus>
    {
        private static AllSyncStatus _instance;

        public AllSyncStatus()
            : base(list)
        {
        }

        /// <summary>
        /// The first read builds the collection and stores it; later reads return the stored one.
        /// </summary>
        public static AllSyncStatus Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new AllSyncStatus();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Initialized before any constructor runs, so the base never receives null; all instances
        /// wrap this same list.
        /// </summary>
        private static IList<DisplaySyncStatus> list = new List<DisplaySyncStatus>()
                                                         {
                                                             new DisplaySyncStatus(SyncStatusType.UpToDate),
                                                             new DisplaySyncStatus(SyncStatusType.DownloadConflict),
                                                             new DisplaySyncStatus(SyncStatusType.LocalNew),
                                                             new DisplaySyncStatus(SyncStatusType.LocalDeleted)
                                                         };
    }
}
