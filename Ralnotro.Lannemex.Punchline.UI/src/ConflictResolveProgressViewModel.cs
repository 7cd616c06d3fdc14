/*
 * Runs conflict resolution for one entity type and reports progress and completion through the
 * base progress view model. Callers must use the overload that takes entities grouped by resolve
 * option plus a scope option. That overload creates a resolve manager and wires its Processing and
 * OperationCompleted events to this view model's refresh and completion handlers. It then casts
 * each group's entities to the concrete type and passes them to the matching Resolve method. The
 * handlers are attached before any Resolve call, so events raised during that call reach this view
 * model.
 */
using System.Diagnostics;
using Ralnotro.Lannemex.Punchline.Common;
using System.Linq;
using Ralnotro.Lannemex.Punchline.Entities;
using System;
using System.Collections.Generic;
using Ralnotro.Lannemex.Punchline.EntityConflict;
using Ralnotro.Lannemex.Punchline.EntityProvider;
using Ralnotro.Lannemex.Punchline.UICommon;

namespace Ralnotro.Lannemex.Punchline.UI
{
    /// <summary>
    /// 冲突处理
    /// </summary>
    public class ConflictResolveProgressViewModel : OperationProgressViewModel
    {
        public override ManagementAction ManagementAction { get { return ManagementAction.ResolveConflict; } }

        /// <summary>
        /// This base overload carries no resolve options, so it always throws and points callers to
        /// the grouped overload.
        /// </summary>
        public override void Progress(EntityType entityType, IEnumerable<BaseEntityObject> baseEntityObjects)
        {
            throw new NotSupportedException("冲突处理请调用另外一个方法!");
        }

        public void Progress(EntityType entityType, Dictionary<ConflictResolveOption, List<BaseEntityObject>> baseEntityObjects, ConflictResolveScopeOption conflictResolveScopeOption)
        {
            EntityType = entityType;
            var entityConflictResolveManager = new EntityConflictResolveManager(CurrentContext.NotifyManager);

            // On completion the result is applied first, then subscribers to this view model are
            // notified.
            entityConflictResolveManager.OperationCompleted += (sender, e) =>
            {
                this.OnProgressFinished(e);
                this.RaiseOperationCompletedEvent();
            };

            entityConflictResolveManager.Processing += (sender, e) => RefreshProgress(e);
            switch (entityType)
            {
                case EntityType.Account:
                    // Each key keeps its list. The "as" cast turns any entity that is not an
                    // Account into null at the same position, so a group of three entities stays
                    // three items long.
                    var accounts = baseEntityObjects
                        .ToDictionary(x => x.Key, x => x.Value.Select(p => p.Entity as Account).ToList());
                    entityConflictResolveManager.ResolveAccounts(accounts, conflictResolveScopeOption);
                    break;
                case EntityType.Campaign:
                    var campaigns = baseEntityObjects
                        .ToDictionary(x => x.Key, x => x.Value.Select(p => p.Entity as Campaign).ToList());
                    entityConflictResolveManager.ResolveCampaigns(campaigns, conflictResolveScopeOption);
                    break;
                case EntityType.AdGroup:
                    var adGroups = baseEntityObjects
                        .ToDictionary(x => x.Key, x => x.Value.Select(p => p.Entity as AdGroup).ToList());
                    entityConflictResolveManager.ResolveAdGroups(adGroups, conflictResolveScopeOption);
                    break;
                case EntityType.Keyword:
                    var keywords = baseEntityObjects
                        .ToDictionary(x => x.Key, x => x.Value.Select(p => p.Entity as Keyword).ToList());
                    entityConflictResolveManager.ResolveKeywords(keywords, conflictResolveScopeOption);
                    break;
                case EntityType.Ad:
                    var ads = baseEntityObjects
                        .ToDictionary(x => x.Key, x => x.Value.Select(p => p.Entity as Ad).ToList());
                    entityConflictResolveManager.ResolveAds(ads, conflictResolveScopeOption);
                    break;
                // Unhandled types return before CurrentStepInfo is set, and the manager is never
                // given work.
                default:
                    Debug.WriteLine("未处理的类型!");
                    return;
            }
            CurrentStepInfo = "开始处理...";
        }
    }
}
