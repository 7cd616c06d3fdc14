/*
 * Checks and counts conflicts among the ads and keywords under each ad group key. It uses
 * DataAccessFactory for each child type, with AdGroup as the parent type. The check queries ads
 * first and asks about keywords only for keys the ads did not flag. The count always queries both.
 */
using System.Collections.Generic;
using System.Linq;
using Ralnotro.Lannemex.Punchline.DataAccess;
using Ralnotro.Lannemex.Punchline.Entities;
using System.Threading;
using Ralnotro.Lannemex.Punchline.Common;

namespace Ralnotro.Lannemex.Punchline.EntityConflict
{
    public class AdGroupEntityConflict : EntityConflict, IEntityConflict
    {
        public override EntityType EntityType
        {
            get { return EntityType.AdGroup; }
        }

        public override Dictionary<int, bool> CheckSubsetConflict(IEnumerable<int> entityKeys, CancellationToken cancelToken)
        {
            var result = new Dictionary<int, bool>();

            Dictionary<int, bool> adConflicts = new Dictionary<int, bool>();
            Dictionary<int, bool> keywordConfilicts = new Dictionary<int, bool>();
            adConflicts = DataAccessFactory.GetEntityConflictDataAccess(EntityType.Ad).CheckConflict(this.EntityType, entityKeys, cancelToken);
            // Keys flagged by ads are removed; Except also drops duplicates, so keys 4,4,7 with ad
            // result {4:true} leave only 7.
            var leftKeys = entityKeys.Except(adConflicts.Where(p => p.Value).Select(p => p.Key)).ToList();
            // If ads flagged every key, the keyword query is skipped and keywordConfilicts stays
            // empty.
            if (leftKeys.Count > 0)
            {
                keywordConfilicts = DataAccessFactory
                    .GetEntityConflictDataAccess(EntityType.Keyword)
                    .CheckConflict(this.EntityType, leftKeys, cancelToken);
            }

            entityKeys.Everyone(delegate(int p)
            {
                // The key is true when either child type flagged it; a key absent from both
                // dictionaries gets false.
                if (adConflicts.ContainsKey(p) && adConflicts[p] ||
                    keywordConfilicts.ContainsKey(p) && keywordConfilicts[p])
                    result.Add(p, true);
                else
                    result.Add(p, false);
            });

            return result;
        }

      
        public override Dictionary<int,Dictionary<EntityType,int>> CalculateSubsetConflict(IEnumerable<int> entityKeys, CancellationToken cancelToken)
        {
            var result = new Dictionary<int, Dictionary<EntityType, int>>();
            var adConflicts = DataAccessFactory.GetEntityConflictDataAccess(EntityType.Ad).CalculateConflict(this.EntityType, entityKeys, cancelToken);
            var keywordConflicts = DataAccessFactory.GetEntityConflictDataAccess(EntityType.Keyword).CalculateConflict(this.EntityType, entityKeys, cancelToken);
            entityKeys.Everyone(delegate(int p)
            {
                result[p] = new Dictionary<EntityType, int>();
                // Missing counts default to 0, and each key's inner dictionary holds only Ad and
                // Keyword entries.
                result[p][EntityType.Ad] = adConflicts.ContainsKey(p) ? adConflicts[p] : 0;
                result[p][EntityType.Keyword] = keywordConflicts.ContainsKey(p) ? keywordConflicts[p] : 0;
            });

            return result;


        }
        
    }
}
