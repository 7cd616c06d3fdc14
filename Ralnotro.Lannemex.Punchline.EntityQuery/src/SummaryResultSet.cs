/*
 * A concrete summary result storing one summary entry and the query info. Setters are internal, so
 * only this assembly assigns them, and both stay null until set.
 */
namespace Ralnotro.Lannemex.Punchline.EntityQuery
{
    public class SummaryResultSet : ISummaryResultSet, IEntityResultSet
    {
        private ISummaryEntry summaryEntry;
        private IEntityQuery queryInfo;

        public ISummaryEntry SummaryEntry
        {
            get => summaryEntry;
            internal set => summaryEntry = value;
        }

        public IEntityQuery QueryInfo
        {
            get => queryInfo;
            internal set => queryInfo = value;
        }
    }
}
