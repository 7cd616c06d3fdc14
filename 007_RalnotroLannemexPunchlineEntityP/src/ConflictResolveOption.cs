namespace Ralnotro.Lannemex.Punchline.EntityProvider
{
    /// <summary>
    /// Options to solve conflict
    /// </summary>
    public enum ConflictResolveOption
    {
        /// <summary>
        /// Keep conflict. This option is case to reserve conflict and waiting for user to resolve.
        /// </summary>
        KeepChange = 0,

        /// <summary>
        /// Overwrite conflict. This option is case to reserve local change and abandon remote change.
        /// </summary>
        OverwriteChange = 1
    }
}
