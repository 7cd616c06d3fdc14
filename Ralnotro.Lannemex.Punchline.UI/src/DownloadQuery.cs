/*
 * Query for downloading chosen entities of one account. EntityType says which kind of entity
 * EntityKeys refers to.
 */
using System.Collections.Generic;
using Ralnotro.Lannemex.Punchline.Entities;
using Ralnotro.Lannemex.Punchline.EntitySynchronization;
using Ralnotro.Lannemex.Punchline.UICommon;

namespace Ralnotro.Lannemex.Punchline.UI
{
    /// <summary>
    ///     按实体类型与本地主键下载的查询
    /// </summary>
    public class DownloadQuery : BaseDownloadQuery
    {
        public int AccountKey { get; set; }

        public EntityType EntityType { get; set; }

        /// <summary>
        /// Local keys of the entities to download.
        /// </summary>
        public List<int> EntityKeys { get; set; }

        public DownloadOption Option { get; set; }
    }
}
