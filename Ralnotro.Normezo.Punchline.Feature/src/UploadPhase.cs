namespace Ralnotro.Normezo.Punchline.Feature
{
    /// <summary>
    /// Represents the import/synchronize phases.
    /// </summary>
    public enum UploadPhase
    {
        /// <summary>
        /// Phases run in this order during an import or synchronize.
        /// </summary>
        Reading,
        Importing,
        Reporting
    }
}
