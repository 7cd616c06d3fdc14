using System.Collections.Generic;
using Ralnotro.Lannemex.Punchline.Entities;

namespace Ralnotro.Normezo.Punchline.Feature
{
    /// <summary>
    /// Counts for one entity type; FailedCount = TotalCount - SuccessCount in the final result.
    /// </summary>
    public class ImportResultItem
    {
        /// <summary>
        /// From file load all entries count
        /// </summary>
        public int TotalCount { get; set; }
        /// <summary>
        /// Entities that have not existed in Punchline system.
        /// </summary>
        public int AddedCount { get; set; }
        /// <summary>
        /// Entities that have existed in Punchline system.
        /// </summary>
        public int EditedCount { get; set; }
        /// <summary>
        /// Sum of adds and edits, so it equals total minus failed.
        /// </summary>
        public int SuccessCount
        {
            get
            {
                return AddedCount + EditedCount;
            }
        }
        /// <summary>
        /// Entities that have error in upload process.
        /// </summary>
        public int FailedCount { get; set; }
    }
    /// <summary>
    /// Results has an entry for each of the four types even when the file had none of them.
    /// </summary>
    public class ImportResult
    {
        public Dictionary<EntityType, ImportResultItem> Results { get; set; }
        public string ResultFileName { get; set; }
    }
}
