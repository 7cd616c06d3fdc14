/*
 * Maps an entity type to a newly created uploader for that type, returning a fresh instance on
 * each call, and rejects any other type with an ArgumentException that names it.
 */
using System;
using System.Diagnostics;
using Ralnotro.Lannemex.Punchline.Entities;

namespace Ralnotro.Lannemex.Punchline.EntitySynchronization
{
    public static class EntityUploaderFactory
    {
        /// <summary>
        /// Keeps the debugger from stepping into this switch while tracing a call.
        /// </summary>
        [DebuggerStepThrough]
        public static IEntityUploader Get(EntityType entityType)
        {
            switch (entityType)
            {
                case EntityType.Campaign:
                    return new CampaignUploader();

                case EntityType.AdGroup:
                    return new AdGroupUploader();

                case EntityType.Keyword:
                    return new KeywordUploader();

                case EntityType.Ad:
                    return new AdUploader();

                case EntityType.Account:
                    return new AccountUploader();

                default:
                    // Reached by any type outside the five cases above.
                    throw new ArgumentException(string.Format("{0} is not support Upload", entityType));
            }
        }
    }
}
