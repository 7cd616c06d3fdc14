namespace Ralnotro.Lannemex.Punchline.EntityQuery
{
    /// <summary>
    /// Summary entry of a distribute summary query, laid out like ISeriesSummaryEntry.
    /// </summary>
    public interface IDistributeSummaryEntry : ISummaryEntry, IEntry
    {
    }
}
