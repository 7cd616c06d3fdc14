/*
 * Pushes keyword entities to a remote keyword service for one account, creating, editing and
 * removing them through a single shared KeywordService instance. Add and Edit split their input
 * into equal contiguous slices and run one worker per slice through ThreadHelper. Each worker
 * fetches its own access token, makes its service calls, then reads statuses back and copies them
 * onto its keywords through ResolveStatus. Service failures arrive through the Failed event, so
 * each call attaches a handler under a lock on the service to route errors onto the right
 * keywords. Workers append returned IDs to one shared list under a lock on that list.
 */
namespace Ralnotro.Lannemex.Punchline.EntitySynchronization
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using System.Threading;
    using System.Text.RegularExpressions;

    using Ralnotro.Lannemex.Punchline.Entities;
    using Ralnotro.Lannemex.Punchline.SearchEngine;
    using Ralnotro.Lannemex.Punchline.Common;

    using Ralnotro.Lannemex.Punchline.Enviroment;
    using Ralnotro.Lannemex.Punchline.Json;

    public class KeywordUploader : EntityUploader, IEntityUploader
    {
		/// <summary>
		/// The KeywordService stored here is the one instance every worker thread of Add and Edit
		/// uses, which is why their service calls run under lock(service).
		/// </summary>
		public KeywordUploader()
		{
            service = new KeywordService();
		}

		public override List<IEntity> GetEntities(int accountKey, EntityType entityType, IEnumerable<int> entityKeys, CancellationToken cancelToken)
		{
			var lstKeywords=base.GetEntities(accountKey, entityType, entityKeys, cancelToken);
			return lstKeywords;

		}

		/// <summary>
		/// Asks the base for the keywords that belong to the given parent entities of sourceType;
		/// the target type is fixed to Keyword.
		/// </summary>
		public List<IEntity> GetUploadEntitiesByParent(int accountKey, EntityType sourceType, IEnumerable<int> entityKeys, CancellationToken cancelToken)
		{
			return GetUploadEntities(accountKey, sourceType, EntityType.Keyword, entityKeys, cancelToken);
		}

        public List<long> Add(int accountKey, IEnumerable<IEntity> entities, CancellationToken cancelToken)
        {
            List<long> result = new List<long>();

            // The entities sequence is enumerated here, again in every worker and once more at the
            // end, so it must yield the same items in the same order each time.
            var totalCount = entities.Count<IEntity>();
            var threadCount = ThreadHelper.DetermineThreadNumber(totalCount);
            WaitCallback AddTask = delegate(object state)
            {
                var index = (state as ThreadHelperContext).Index;
                var autoResetEvent = (state as ThreadHelperContext).AutoResetEvent;
                // Collects keywords that were created while their Status is Paused, so they can be
                // paused in one call after this worker's groups are created.
                List<IEntity> changeToPausedEntities = new List<IEntity>();

                // The token is fetched once per worker and reused for every call that worker
                // makes.
                var accessToken = AccessTokenManager.GetAccessToken(accountKey, cancelToken);

                // Slice size is ceil(totalCount / threadCount), and worker index i starts at i *
                // size. For 10 keywords and 3 threads the size is 4, so the workers get items 0-3,
                // 4-7 and 8-9.
                var currentEntities = entities.Skip((int)Math.Ceiling(1.0 * totalCount / threadCount) * index).Take((int)Math.Ceiling(1.0 * totalCount / threadCount)).ToList<IEntity>();


                // Groups the slice by BelongedAdGroupID because each service Add call is made for
                // one ad group key; keywords keep their slice order inside a group.
                var dicEntities = new Dictionary<long, List<IEntity>>();
                currentEntities.Everyone(p =>
                {
                    var keyword = p as Keyword;
                    //key represent AdGroupID
                    if (!dicEntities.ContainsKey(keyword.BelongedAdGroupID))
                    {
                        dicEntities.Add(keyword.BelongedAdGroupID, new List<IEntity>());
                    }
                    dicEntities[keyword.BelongedAdGroupID].Add(p);
                });

                foreach (var groupEntities in dicEntities)
                {
                    cancelToken.ThrowIfCancellationRequested();
                    
                    var jobj = EntityJsonConverter.ToJsonObject(groupEntities.Value.Cast<Keyword>());
                    EventHandler<FailedEventArgs> handler = delegate(object sender, FailedEventArgs e)
                    {
                        // A single error whose description has no _param.keywords.<type>.<index>
                        // reference cannot be tied to one keyword, so it is copied onto every
                        // keyword of the group; any other set of errors is bucketed by match type
                        // and position.
                        if (e.Errors.Count == 1 && !Regex.Match(e.Errors[0].Description, @"_param.keywords.(?<type>[\w]+).(?<index>[\d]+)").Success)
                        {
                            //a single error without position applies to every entity
                            groupEntities.Value.Everyone(p =>
                            {
                                p.Errors.Add(e.Errors[0]);
                            });
                        }
                        else
                        {
                            // One bucket per match type, keyed by position. A description
                            // containing _param.keywords.exact.2 lands in the Exact bucket under
                            // key 2; only the first error for a type and position is kept, and
                            // unknown type names or descriptions without a position are dropped.
                            var errors = new Dictionary<KeywordMatchType, Dictionary<int,ErrorDetail>>();
                            errors.Add(KeywordMatchType.Phrase, new Dictionary<int, ErrorDetail>());
                            errors.Add(KeywordMatchType.Exact, new Dictionary<int, ErrorDetail>());
                            errors.Add(KeywordMatchType.Broad, new Dictionary<int, ErrorDetail>());

                            foreach (var item in e.Errors)
                            {
                                var match = Regex.Match(item.Description, @"_param.keywords.(?<type>[\w]+).(?<index>[\d]+)");
                                if (match.Success)
                                {
                                    var type = match.Groups["type"].Value;
                                    var positionIndex = Convert.ToInt32(match.Groups["index"].Value);
                                    switch (type)
                                    {
                                        case "phrase":
                                            if (!errors[KeywordMatchType.Phrase].ContainsKey(positionIndex))
                                            {
                                                errors[KeywordMatchType.Phrase].Add(positionIndex, item);

                                            }
                                            break;
                                        case "exact":
                                            if (!errors[KeywordMatchType.Exact].ContainsKey(positionIndex))
                                            {
                                                errors[KeywordMatchType.Exact].Add(positionIndex, item);

                                            }
                                            break;
                                        case "broad":
                                            if (!errors[KeywordMatchType.Broad].ContainsKey(positionIndex))
                                            {
                                                errors[KeywordMatchType.Broad].Add(positionIndex, item);
                                            }
                                            break;
                                        default:
                                            break;
                                    }
                                }
                            }
                            //otherwise, using actual error for every entity

                            groupEntities.Value.Everyone(p =>
                            {
                                // Each keyword looks up its error by its MatchType and the
                                // position stored in RuntimeInfo under
                                // KeywordRuntimeJsonPositionInfo; a keyword with no entry there
                                // gets no error. RuntimeInfo must be a Dictionary<string, object>
                                // holding an int under that key, or the casts throw.
                                var keyword = p as Keyword;
                                var positionIndex = (int)((Dictionary<string, object>)p.RuntimeInfo)["KeywordRuntimeJsonPositionInfo"];

                                if (errors[keyword.MatchType].ContainsKey(positionIndex))
                                {
                                    p.Errors.Add(errors[keyword.MatchType][positionIndex]);
                                }
                            });
                        }
                    };
                    // The handler is attached only around this one add call so that errors raised
                    // by it land on this group's keywords. The service instance is shared by all
                    // worker threads, so the call is made under a lock that keeps errors from
                    // other threads' calls away from this handler.
                    var keywordService = this.service as KeywordService;
                    List<long> entityResult;
                    lock (this.service)
                    {
                        this.service.Failed += handler;
                        entityResult = keywordService.Add(groupEntities.Key, jobj,
                            accessToken.ApiKey, accessToken.AccessToken, DateTime.Now.Ticks.ToString(), cancelToken);

                        this.service.Failed -= handler;
                    }

                    // Result index i is paired with the keyword whose KeywordRuntimeJsonOrderInfo
                    // is i. The group's order values must be unique, or ToDictionary throws, and
                    // must cover every index the service returns, or dic[i] throws.
                    var dic = groupEntities.Value.ToDictionary<IEntity, int>(p => (int)((Dictionary<string, object>)p.RuntimeInfo)["KeywordRuntimeJsonOrderInfo"]);
                    for (int i = 0; i < entityResult.Count; i++)
                    {
                        dic[i].ID = entityResult[i];
                        // Only keywords that got a nonzero ID back and whose Status is Paused are
                        // queued for pausing.
                        if(entityResult[i]!=0 && ((Keyword)dic[i]).Status == KeywordStatus.Paused)
                        {
                            changeToPausedEntities.Add(dic[i]);
                        }
                    }
                    // result is shared by all workers, so every append is made under its lock.
                    lock (result)
                    {
                        result.AddRange(entityResult);
                    }
                }

                // Runs once per worker after all its groups are added, pausing every queued
                // keyword in one UpdateList call; their IDs are appended to result a second time.
                if (changeToPausedEntities.Count > 0)
                {
                    (service as KeywordService).UpdateList(changeToPausedEntities.Select(p => p.ID),
                        accessToken.ApiKey, accessToken.AccessToken, DateTime.Now.Ticks.ToString(),
                        cancelToken, "pause");
                    lock (result)
                    {
                        result.AddRange(changeToPausedEntities.Select(p => p.ID));
                    }
                }




                List<long> resultIds;
                lock (result)
                {
                    // result holds IDs from every worker, so this snapshot can include other
                    // workers' IDs too; zero IDs are dropped before the status query.
                    resultIds = result.ToList().Where(p => p != 0).ToList<long>();
                }
                //get status
                if (resultIds.Count > 0)
                {
                    var resultObj = (service as KeywordService).GetStatus(resultIds, accessToken.ApiKey, accessToken.AccessToken,
                        DateTime.Now.Ticks.ToString(), cancelToken);

                    // ResolveStatus only updates keywords of this worker's slice, so statuses
                    // returned for other workers' IDs are ignored here.
                    ResolveStatus(currentEntities, resultObj);
                }
                // Sets the per-worker event taken from the context once all of this worker's
                // service calls have finished.
                autoResetEvent.Set();
            };

            ThreadHelper.RunMultithreading(AddTask, cancelToken, threadCount);

            // IDs in the order of the entities given (result is grouped by ad group), since the
            // caller pairs them by position.
            return entities.Select(p => p.ID).ToList();
        }

        public List<long> Edit(int accountKey, IEnumerable<IEntity> entities, CancellationToken cancelToken)
        {
            List<long> result = new List<long>();
            var totalCount = entities.Count<IEntity>();
            var threadCount = ThreadHelper.DetermineThreadNumber(totalCount);
            WaitCallback EditTesk = delegate(object state)
            {
                var index = (state as ThreadHelperContext).Index;
                var AutoResetEvent = (state as ThreadHelperContext).AutoResetEvent;
                var accessToken = AccessTokenManager.GetAccessToken(accountKey, cancelToken);


                var currentEntities = entities.Skip((int)Math.Ceiling(1.0 * totalCount / threadCount) * index).Take((int)Math.Ceiling(1.0 * totalCount / threadCount)).ToList<IEntity>();
                //Get Backup 
                var backupEntities = GetBackupEntities(accountKey, EntityType.Keyword, currentEntities.Select(p => p.Key), cancelToken);
                // Backups are indexed by ID; a duplicate ID makes ToDictionary throw, and the
                // lookup below throws for a keyword whose ID has no backup.
                var dicBackup = backupEntities.ToDictionary<IEntity, long>(p => p.ID);

                var changeToEnabledEntities = new List<IEntity>();
                var changeToPausedEntities = new List<IEntity>();
                var changedEntities = new List<IEntity>();

                // CompareDifference yields the names of changed properties. A Status change to
                // Enabled or Paused queues the keyword for the matching UpdateList call, other
                // target statuses queue nothing, and changedEntities collects keywords that
                // changed beyond Status.
                currentEntities.Everyone(p =>
                {
                    var current = p as Keyword;
                    var difference = p.CompareDifference(dicBackup[p.ID]);
                    if (difference.Contains("Keyword.Status"))
                    {
                        //the batch update api does not support following scenarios
                        if (current.Status == KeywordStatus.Enabled)
                        {
                            changeToEnabledEntities.Add(p);
                        }
                        else if (current.Status == KeywordStatus.Paused)
                        {
                            changeToPausedEntities.Add(p);
                        }
                        if (difference.Count > 1)
                        {
                            changedEntities.Add(p);
                        }
                    }
                    else
                    {
                        if (difference.Count > 0)
                        {
                            changedEntities.Add(p);
                        }
                    }

                });

                // Every keyword of the slice gets its own Edit call whatever its difference list
                // holds; the handler captures this one keyword, so errors from the call land on it
                // alone.
                foreach (var entity in currentEntities)
                {
                    cancelToken.ThrowIfCancellationRequested();
                    EventHandler<FailedEventArgs> handler = delegate(object sender, FailedEventArgs e)
                    {
                        entity.Errors.AddRange(e.Errors);
                    };
                    long entityResult;
                    lock (service)
                    {
                        service.Failed += handler;
                        entityResult = (service as KeywordService).Edit(EntityJsonConverter.ToJsonObject(entity), accessToken.ApiKey, accessToken.AccessToken, DateTime.Now.Ticks.ToString(), cancelToken);
                        service.Failed -= handler;
                    }
                    lock (result)
                    {
                        result.Add(entityResult);
                    }
                }
                // Status changes are sent as bulk UpdateList calls after all edits, enable before
                // pause, and their IDs are appended to result as well, so an ID can appear there
                // more than once.
                if (changeToEnabledEntities.Count > 0)
                {
                    (service as KeywordService).UpdateList(changeToEnabledEntities.Select(p => p.ID),
                        accessToken.ApiKey, accessToken.AccessToken, DateTime.Now.Ticks.ToString(),
                        cancelToken, "enable");
                    lock (result)
                    {
                        result.AddRange(changeToEnabledEntities.Select(p => p.ID));
                    }
                }
                if (changeToPausedEntities.Count > 0)
                {
                    (service as KeywordService).UpdateList(changeToPausedEntities.Select(p => p.ID),
                        accessToken.ApiKey, accessToken.AccessToken, DateTime.Now.Ticks.ToString(),
                        cancelToken, "pause");
                    lock (result)
                    {
                        result.AddRange(changeToPausedEntities.Select(p => p.ID));
                    }
                }
                // result is shared by all workers, so this is true once any worker has recorded a
                // result, not only this one.
                if (result.Count > 0)
                {
                    //Get status
                    var resultObj = (service as KeywordService).GetStatus(currentEntities.Select(p => p.ID), accessToken.ApiKey, accessToken.AccessToken,
                        DateTime.Now.Ticks.ToString(), cancelToken);

                    ResolveStatus(currentEntities, resultObj);
                }
                AutoResetEvent.Set();
            };

            ThreadHelper.RunMultithreading(EditTesk, cancelToken, threadCount);
            // result is filled by all workers in completion order rather than input order, with
            // edit results followed by status-change IDs.
            return result;
        }

        /// <summary>
        /// Removes all ids in one RemoveList call on the calling thread, with no slicing or worker
        /// threads; the returned list is created empty and nothing is added to it.
        /// </summary>
        public List<long> Remove(int accountKey, IEnumerable<long> ids, CancellationToken cancelToken)
        {
            List<long> result = new List<long>();
            var accessToken = AccessTokenManager.GetAccessToken(accountKey, cancelToken);
            (service as KeywordService).RemoveList(ids, accessToken.ApiKey, accessToken.AccessToken,
                DateTime.Now.Ticks.ToString(), cancelToken);
            return result;
        }

        public void ValidateParentID(IEnumerable<IEntity> entities)
        {
            entities.Everyone(p =>
            {
                var current = p as Keyword;
                // Only keywords whose BelongedCampaignID is zero are flagged; the second error is
                // added only when BelongedAdGroupID is zero as well, so a keyword with a nonzero
                // campaign ID gets neither.
                if (current.BelongedCampaignID == 0)
                {
                    current.Errors.Add(ErrorDetailDefination.ErrorDetails[ErrorCode.KeywordWhoseAdGroupIDIsZero]);
                    if (current.BelongedAdGroupID == 0)
                    {
                        current.Errors.Add(ErrorDetailDefination.ErrorDetails[ErrorCode.KeywordAdGroupIdIsZero]);
                    }
                }
            });
        }

        private void ResolveStatus(List<IEntity> currentEntities, JsonObject joResult)
        {
            var keywordList = joResult.GetArray("keywordList");
            Dictionary<long, KeywordStatus> dic = new Dictionary<long, KeywordStatus>();

            // Maps each status string from the reply to a KeywordStatus; any string other than
            // enable, pause, pending or reject falls back to Enabled. When an ID appears more than
            // once, its first status wins.
            for (int i = 0; i < keywordList.Length; i++)
            {
                var innerItem = keywordList.GetObject(i);
                var id = innerItem.GetInt("id");
                var status = innerItem.GetString("status");
                var statusResult = KeywordStatus.Enabled;
                if (status == "enable")
                {
                    statusResult = KeywordStatus.Enabled;
                }
                else if (status == "pause")
                {
                    statusResult = KeywordStatus.Paused;

                }
                else if (status == "pending")
                {
                    statusResult = KeywordStatus.Pending;

                }
                else if (status == "reject")
                {
                    statusResult = KeywordStatus.Reject;
                }
                if (!dic.ContainsKey(id))
                {
                    dic.Add(id, statusResult);
                }
            }

            // Keywords whose ID is missing from the reply keep their current status; every item
            // must be a Keyword, or the foreach cast throws.
            foreach (Keyword entity in currentEntities)
            {
                if (dic.ContainsKey(entity.ID))
                {
                    entity.Status = dic[entity.ID];
                }
            }
        }

    }
}
