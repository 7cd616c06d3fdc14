/*
 * Checks and counts conflicts among the ad groups, ads and keywords beneath each campaign key.
 * Campaign is passed as the parent type to each DataAccessFactory query. The check runs the ad
 * group, ad and keyword queries in that order, and it skips the rest once every key is flagged.
 * The count always runs all three. Campaign itself is not queried, so the results hold no Campaign
 * entry.
 */
using System.Collections.Generic;
using System.Linq;
using Ralnotro.Lannemex.Punchline.DataAccess;
using Ralnotro.Lannemex.Punchline.Entities;
using System.Threading;
using Ralnotro.Lannemex.Punchline.Common;

namespace Ralnotro.Lannemex.Punchline.EntityConflict
{
    public class CampaignEntityConflict : EntityConflict, IEntityConflict
    {
        public override EntityType EntityType
        {
            get { return EntityType.Campaign; }
        }

        public override Dictionary<int, bool> CheckSubsetConflict(IEnumerable<int> entityKeys, CancellationToken cancelToken)
        {
            var result = new Dictionary<int, bool>();

            // These are initialised empty so that a skipped query reads as no conflict in the
            // merge below.
            Dictionary<int, bool> adGroupConflicts = new Dictionary<int, bool>();
            Dictionary<int, bool> adConflicts = new Dictionary<int, bool>();
            Dictionary<int, bool> keywordConfilicts = new Dictionary<int, bool>();
            adGroupConflicts = DataAccessFactory.GetEntityConflictDataAccess(EntityType.AdGroup).CheckConflict(this.EntityType, entityKeys, cancelToken);
            // Keys with an ad group conflict drop out; e.g. keys 10,11 with {10:true} leave 11 for
            // the next step.
            var leftKeys = entityKeys.Except(adGroupConflicts.Where(p => p.Value).Select(p => p.Key)).ToList();
            if (leftKeys.Count > 0)
            {
                // The ad query receives the full entityKeys, while leftKeys is narrowed again from
                // its result.
                adConflicts = DataAccessFactory.GetEntityConflictDataAccess(EntityType.Ad).CheckConflict(this.EntityType, entityKeys, cancelToken);
                leftKeys = leftKeys.Except(adConflicts.Where(p => p.Value).Select(p => p.Key)).ToList();
                if (leftKeys.Count > 0)
                {
                    // Only keys not yet flagged are sent to the keyword query.
                    keywordConfilicts = DataAccessFactory
                        .GetEntityConflictDataAccess(EntityType.Keyword)
                        .CheckConflict(this.EntityType, leftKeys, cancelToken);
                }
            }

            entityKeys.Everyone(delegate(int p)
            {
                // Any true among the three child results marks the key; missing keys count as
                // false.
                if (adConflicts.ContainsKey(p) && adConflicts[p] ||
                    adGroupConflicts.ContainsKey(p) && adGroupConflicts[p] ||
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
          
            var adGroupConflicts = DataAccessFactory.GetEntityConflictDataAccess(EntityType.AdGroup).CalculateConflict(this.EntityType, entityKeys, cancelToken);
            var adConflicts = DataAccessFactory.GetEntityConflictDataAccess(EntityType.Ad).CalculateConflict(this.EntityType, entityKeys, cancelToken);
            var keywordConflicts = DataAccessFactory.GetEntityConflictDataAccess(EntityType.Keyword).CalculateConflict(this.EntityType, entityKeys, cancelToken);
            entityKeys.Everyone(delegate(int p)
            {
                // Assignment through the indexer lets a repeated key replace its earlier entry.
                result[p] = new Dictionary<EntityType, int>();
              
                result[p][EntityType.AdGroup] = adGroupConflicts.ContainsKey(p) ? adGroupConflicts[p] : 0;
                result[p][EntityType.Ad] = adConflicts.ContainsKey(p) ? adConflicts[p] : 0;
                result[p][EntityType.Keyword] = keywordConflicts.ContainsKey(p) ? keywordConflicts[p] : 0;
            });

            return result;

        }

       
    }
}
