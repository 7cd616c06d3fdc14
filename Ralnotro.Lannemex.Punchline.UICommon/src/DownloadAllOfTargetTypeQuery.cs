/*
 * Settable holder for an entity type, account key and download option, with no behavior of its
 * own.
 */
using Ralnotro.Lannemex.Punchline.Entities;
using Ralnotro.Lannemex.Punchline.EntitySynchronization;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public class DownloadAllOfTargetTypeQuery : BaseDownloadQuery
    {
        public EntityType EntityType { get; set; }
        public int AccountKey { get; set; }

        public DownloadOption Option { get; set; }
    }
}
