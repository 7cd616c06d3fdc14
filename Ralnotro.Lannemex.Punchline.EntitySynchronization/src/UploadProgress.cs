/*
 * Extends SynchronizationProgress with separate counters for failed adds, updates and deletes.
 * Each counter is a plain settable int with no range checks, and a read-only total sums all three
 * on every read.
 */
using Ralnotro.Lannemex.Punchline.Entities;

namespace Ralnotro.Lannemex.Punchline.EntitySynchronization
{
    public class UploadProgress : SynchronizationProgress
    {
        int failedAddChangeCount;
        int failedUpdateChangeCount;
        int failedDeleteChangeCount;

        public int AddFailedCount
        {
            get { return failedAddChangeCount; }
            set { failedAddChangeCount = value; }
        }

        public int UpdateFailedCount
        {
            get { return failedUpdateChangeCount; }
            set { failedUpdateChangeCount = value; }
        }

        public int DeleteFailedCount
        {
            get { return failedDeleteChangeCount; }
            set { failedDeleteChangeCount = value; }

        }

        /// <summary>
        /// Nothing is stored here, so the total always matches the three counters. For example, 2
        /// failed adds, 1 failed update and 0 failed deletes give 3.
        /// </summary>
        public int TotalChangeFailedCount
        {
            get { return AddFailedCount + UpdateFailedCount + DeleteFailedCount; }
        }

    }
}
