namespace Ralnotro.Lannemex.Punchline.EntityQuery
{
    /// <summary>
    /// Common base of the result entries (distribute, series, summary).
    /// </summary>
    public interface IEntry
    {
    }
}
