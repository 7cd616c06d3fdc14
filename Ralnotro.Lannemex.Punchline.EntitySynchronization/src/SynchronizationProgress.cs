/*
 * Counts the adds, updates and deletes a synchronization run must make, and how many of each are
 * done. The totals are summed afresh on each read, so they always match the current counters. The
 * code does not link the completed counts to the planned ones.
 */
namespace Ralnotro.Lannemex.Punchline.EntitySynchronization
{
    public class SynchronizationProgress
    {
        //分母
        int addCount = 0;
        int updateCount = 0;
        int deleteCount = 0;

        public int AddCount
        {
            get { return addCount; }
            set { addCount = value; }
        }

        public int UpdateCount
        {
            get { return updateCount; }
            set { updateCount = value; }
        }

        public int DeleteCount
        {
            get { return deleteCount; }
            set { deleteCount = value; }
        }

        /// <summary>
        /// Denominator of the progress. For example, 3 adds, 2 updates and 0 deletes give 5.
        /// </summary>
        public int TotalCount
        {
            get
            {
                return addCount + updateCount + deleteCount;
            }
        }

        public int AddCompletedCount { get; set; }
        public int UpdateCompletedCount { get; set; }
        public int DeleteCompletedCount { get; set; }

        /// <summary>
        /// Numerator matching TotalCount. With 2 adds and 1 update done, it is 3 of that 5.
        /// </summary>
        public int TotalChangeCompletedCount
        {
            get
            {
                return AddCompletedCount + UpdateCompletedCount + DeleteCompletedCount;
            }
        }
    }
}
