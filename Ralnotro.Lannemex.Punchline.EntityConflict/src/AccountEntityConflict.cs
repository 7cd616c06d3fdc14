/*
 * Decides, for each account key, whether entities beneath it conflict, and counts those conflicts
 * per child type. CheckSubsetConflict queries campaign, ad group, ad and keyword conflicts in that
 * order, and it stops once every key is flagged. CalculateSubsetConflict always runs all four
 * count queries. Each query comes from DataAccessFactory for one child type, with Account passed
 * as the parent type, and the per-type dictionaries are merged into one entry per key.
 */
using System.Collections.Generic;
using System.Linq;
using Ralnotro.Lannemex.Punchline.DataAccess;
using Ralnotro.Lannemex.Punchline.Entities;
using System.Threading;
using Ralnotro.Lannemex.Punchline.Common;

namespace Ralnotro.Lannemex.Punchline.EntityConflict
{
    public class AccountEntityConflict:EntityConflict,IEntityConflict
    {
        public override EntityType EntityType
        {
            get { return EntityType.Account; }
        }

        public override Dictionary<int, bool> CheckSubsetConflict(IEnumerable<int> entityKeys, CancellationToken cancelToken)
        {
            var result = new Dictionary<int, bool>();
            var campaignConflicts = DataAccessFactory.GetEntityConflictDataAccess(EntityType.Campaign).CheckConflict(this.EntityType,entityKeys, cancelToken);
            // These start empty so that a skipped query still leaves a dictionary, which the merge
            // below reads as no conflict.
            Dictionary<int, bool> adGroupConflicts = new Dictionary<int, bool>();
            Dictionary<int, bool> adConflicts = new Dictionary<int, bool>();
            Dictionary<int, bool> keywordConfilicts = new Dictionary<int, bool>();
            // Except drops the flagged keys and also any duplicates; e.g. keys 1,2,3 with campaign
            // result {1:true,2:false} leave 2 and 3.
            var leftKeys = entityKeys.Except(campaignConflicts.Where(p => p.Value).Select(p => p.Key)).ToList();
            // Once every key conflicts, the later queries are not run.
            if (leftKeys.Count > 0)
            {
                // The ad group and ad queries receive the full entityKeys; only the keyword query
                // is limited to leftKeys.
                adGroupConflicts = DataAccessFactory.GetEntityConflictDataAccess(EntityType.AdGroup).CheckConflict(this.EntityType, entityKeys, cancelToken);
                leftKeys = leftKeys.Except(adGroupConflicts.Where(p => p.Value).Select(p => p.Key)).ToList();
                if (leftKeys.Count > 0)
                {
                    adConflicts = DataAccessFactory.GetEntityConflictDataAccess(EntityType.Ad).CheckConflict(this.EntityType, entityKeys, cancelToken);
                    leftKeys = leftKeys.Except(adConflicts.Where(p => p.Value).Select(p => p.Key)).ToList();
                    if (leftKeys.Count > 0)
                    {
                        keywordConfilicts = DataAccessFactory
                            .GetEntityConflictDataAccess(EntityType.Keyword)
                            .CheckConflict(this.EntityType, leftKeys, cancelToken);
                    }
                }
            }
            entityKeys.Everyone(delegate(int p)
            {
                // A key is true if any child type flagged it; a key absent from a dictionary
                // counts as no conflict.
                if (campaignConflicts.ContainsKey(p) && campaignConflicts[p] ||
                    adConflicts.ContainsKey(p) && adConflicts[p] ||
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
            // All four count queries run for the full key set, with no early exit.
            var campaignConflicts = DataAccessFactory.GetEntityConflictDataAccess(EntityType.Campaign).CalculateConflict(this.EntityType, entityKeys, cancelToken);
            var adGroupConflicts = DataAccessFactory.GetEntityConflictDataAccess(EntityType.AdGroup).CalculateConflict(this.EntityType, entityKeys, cancelToken);
            var adConflicts = DataAccessFactory.GetEntityConflictDataAccess(EntityType.Ad).CalculateConflict(this.EntityType, entityKeys, cancelToken);
            var keywordConflicts = DataAccessFactory.GetEntityConflictDataAccess(EntityType.Keyword).CalculateConflict(this.EntityType, entityKeys, cancelToken);
            entityKeys.Everyone(delegate(int p)
            {
                // The indexer replaces rather than adds, so a repeated key overwrites its entry
                // instead of throwing.
                result[p] = new Dictionary<EntityType, int>();
                // Missing counts become 0; e.g. campaign {5:2} alone gives key 5 Campaign 2,
                // AdGroup 0, Ad 0, Keyword 0.
                result[p][EntityType.Campaign] = campaignConflicts.ContainsKey(p) ? campaignConflicts[p] : 0;
                result[p][EntityType.AdGroup] = adGroupConflicts.ContainsKey(p) ? adGroupConflicts[p] : 0;
                result[p][EntityType.Ad] = adConflicts.ContainsKey(p) ? adConflicts[p] : 0;
                result[p][EntityType.Keyword] = keywordConflicts.ContainsKey(p) ? keywordConflicts[p] : 0;
            });
 
            return result;
        }

        
    }
}
