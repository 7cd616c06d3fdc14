/*
 * Loads entities by building a distribute query for a target type and running it through that
 * type's query manager.
 */
using System.Collections.Generic;
using Ralnotro.Lannemex.Punchline.Entities;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public static class EntityLoader
    {
        public static void Load(BaseEntityObject entityObject)
        {
            // Null input is ignored. A single entity is loaded with its own type as both target
            // and source, and its key as the only key.
            if (entityObject == null)
            {
                return;
            }

            Load(entityObject.EntityType, entityObject.EntityType, new List<int> { entityObject.Key });
        }

        public static void Load(EntityBase entityBase)
        {
            if (entityBase == null)
            {
                return;
            }

            Load(entityBase.EntityType, entityBase.EntityType, new List<int> { entityBase.Key });
        }

        public static void Load(EntityType targetType, EntityType sourceType, List<int> sourceKeys)
        {
            var distributeQueryManager = EntityQueryManagerFactory.GetQueryManager(targetType);

            // The query and its manager are both looked up by target type, while the keys and
            // SourceType describe the entities the load starts from.
            var query = DistributeQueryBuilder.GetADistributeQuery(targetType);
            query.EntityKeys = sourceKeys;
            query.SourceType = sourceType;

            distributeQueryManager.Query(query, true);
        }
    }
}
