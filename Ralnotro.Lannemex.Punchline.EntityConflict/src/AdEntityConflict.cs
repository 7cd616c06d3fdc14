/*
 * Conflict handling for ads; only EntityType is set here, and everything else comes from the
 * EntityConflict base.
 */
using Ralnotro.Lannemex.Punchline.DataAccess;
using Ralnotro.Lannemex.Punchline.Entities;

namespace Ralnotro.Lannemex.Punchline.EntityConflict
{
    public class AdEntityConflict : EntityConflict, IEntityConflict
    {
        public override EntityType EntityType
        {
            get { return EntityType.Ad; }
        }
    }
}
