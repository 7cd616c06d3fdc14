/*
 * Holds the state of one download run: a change set for each entity type, the name of the
 * downloaded file, and a start time that is taken when the object is created.
 */
using System;
using System.Collections.Generic;
using Ralnotro.Lannemex.Punchline.Entities;

namespace Ralnotro.Lannemex.Punchline.EntitySynchronization
{
    /// <summary>
    /// Each instance belongs to one download run: the changes per entity type, the downloaded
    /// account file (file mode) and the time the run started.
    /// </summary>
    public class DownloadContext
    {
        /// <summary>
        /// Starts with an empty EntityDownloadContext for each of five keys (Account, Campaign,
        /// AdGroup, Keyword and Ad), so a lookup by any of them finds an entry. Any other
        /// EntityType is absent, and the setter can replace the whole map.
        /// </summary>
        private Dictionary<EntityType, EntityDownloadContext> entityContexts = new Dictionary<EntityType, EntityDownloadContext>
                                                                                 {
                                                                                     {EntityType.Account,new EntityDownloadContext()},
                                                                                     {EntityType.Campaign,new EntityDownloadContext()},
                                                                                     {EntityType.AdGroup,new EntityDownloadContext()},
                                                                                     {EntityType.Keyword,new EntityDownloadContext()},
                                                                                     {EntityType.Ad,new EntityDownloadContext()}
                                                                                 };
        public Dictionary<EntityType, EntityDownloadContext> EntityContexts
        {
            get { return entityContexts; }
            set { entityContexts = value; }
        }

        /// <summary>
        /// 下载的账户文件（文件模式）
        /// </summary>
        public string FileName { get; set; }

        /// <summary>
        /// Set to local time when the instance is constructed, not when the run first uses it;
        /// callers may overwrite it through the setter.
        /// </summary>
        private DateTime startDate = DateTime.Now;
        public DateTime StartDate
        {
            get { return startDate; }
            set { startDate = value; }
        }
    }
}
