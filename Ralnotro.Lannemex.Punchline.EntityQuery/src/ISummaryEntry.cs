namespace Ralnotro.Lannemex.Punchline.EntityQuery
{
    /// <summary>
    /// The one entry of a summary result (ISummaryResultSet.SummaryEntry).
    /// </summary>
    public interface ISummaryEntry
    {
    }
}
