/*
 * Keeps one upload context per entity type in a map, seeded with fresh contexts for accounts,
 * campaigns, ad groups, keywords and ads.
 */
using System.Collections.Generic;
using Ralnotro.Lannemex.Punchline.Entities;

namespace Ralnotro.Lannemex.Punchline.EntitySynchronization
{
    public class UploadContext
    {
        /// <summary>
        /// Each instance starts with five new contexts of its own, so those five types can be
        /// looked up without setup; any other EntityType has no entry until one is added.
        /// </summary>
        private Dictionary<EntityType, EntityUploadContext> entityContexts = new Dictionary<EntityType, EntityUploadContext>
                                                                                 {
                                                                                     {EntityType.Account,new EntityUploadContext()},
                                                                                     {EntityType.Campaign,new EntityUploadContext()},
                                                                                     {EntityType.AdGroup,new EntityUploadContext()},
                                                                                     {EntityType.Keyword,new EntityUploadContext()},
                                                                                     {EntityType.Ad,new EntityUploadContext()}
                                                                                 };
        public Dictionary<EntityType, EntityUploadContext> EntityContexts
        {
            get
            {
                return entityContexts;
            }
            // Assigning replaces the whole map, seeded entries included; the getter returns this
            // same instance, so callers share and can change it.
            set
            {
                entityContexts = value;
            }
        }
    }
}
