/*
 * Declares the conflict operations each entity level exposes, and the scope choices for resolving
 * conflicts.
 */
using System;
using System.Collections.Generic;
using Ralnotro.Lannemex.Punchline.EntityProvider;
using Ralnotro.Lannemex.Punchline.Entities;
using Ralnotro.Lannemex.Punchline.Common;
using System.Threading;

namespace Ralnotro.Lannemex.Punchline.EntityConflict
{
    public interface IEntityConflict
    {
        event EventHandler<ProcessingEventArgs> ResolveProcessing;
        /// <summary>
        /// Keys are grouped by the ConflictResolveOption to apply to them, and scopeOption picks
        /// Self or Cascading.
        /// </summary>
        void ResolveConflict(Dictionary<ConflictResolveOption, IEnumerable<int>> entityKeys, ConflictResolveScopeOption scopeOption, CancellationToken cancelToken);
        Dictionary<int, bool> CheckSubsetConflict(IEnumerable<int> entityKeys, CancellationToken cancelToken);
        Dictionary<int, Dictionary<EntityType, int>> CalculateConflictWithSubset(IEnumerable<int> entityKeys, CancellationToken cancelToken);
        Dictionary<int, Dictionary<EntityType, int>> CalculateSubsetConflict(IEnumerable<int> entityKeys, CancellationToken cancelToken);
        /// <summary>
        /// These overloads take an account key and entity IDs as long values instead of int entity
        /// keys.
        /// </summary>
        Dictionary<int, bool> CheckSubsetConflict(int accountKey, IEnumerable<long> entityIDs, CancellationToken cancelToken);
        Dictionary<int, Dictionary<EntityType, int>> CalculateConflictWithSubset(int accountKey, IEnumerable<long> entityIDs, CancellationToken cancelToken);
        Dictionary<int, Dictionary<EntityType, int>> CalculateSubsetConflict(int accountKey, IEnumerable<long> entityIDs, CancellationToken cancelToken);
    }

    public enum ConflictResolveScopeOption
    {
        Self,
        Cascading,
        // The names the UI uses: one item is Self; the current filter and the root cascade are Cascading.
        None = Self,
        CurrentFilter = Cascading,
        CascadeRoot = Cascading
    }

}
