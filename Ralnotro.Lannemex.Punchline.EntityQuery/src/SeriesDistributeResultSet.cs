/*
 * One class meets both the distribute and the series result contracts, so a caller can read either
 * view from the same object. It keeps the total count, the distribute entries, the series entries
 * and the query info in plain fields.
 */
namespace Ralnotro.Lannemex.Punchline.EntityQuery
{
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;

    public class SeriesDistributeResultSet : IDistributeResultSet, ISeriesResultSet, IEntityResultSet
    {
        private int totalCount;
        private List<IDistributeEntry> entries;
        private IEntityQuery queryInfo;
        private List<ISeriesEntry> seriesEntries;

        /// <summary>
        /// Getters are public and setters internal, so only this assembly fills a result. Nothing
        /// sets defaults, so the lists stay null and the count stays 0 until assigned.
        /// </summary>
        public int TotalCount
        {
            get => totalCount;
            internal set => totalCount = value;
        }

        public List<IDistributeEntry> Entries
        {
            get => entries;
            internal set => entries = value;
        }

        public IEntityQuery QueryInfo
        {
            get => queryInfo;
            internal set => queryInfo = value;
        }

        public List<ISeriesEntry> SeriesEntries
        {
            get => seriesEntries;
            internal set => seriesEntries = value;
        }
    }
}
