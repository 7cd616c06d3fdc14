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
        OverwriteChange = 1,

        /// <summary>
        /// The names the UI uses: keep the local change (the server version becomes the backup).
        /// </summary>
        UseOldEntity = KeepChange,
        KeepLocal = KeepChange,
        Local = KeepChange,

        /// <summary>
        /// The names the UI uses: the server version overwrites the local one.
        /// </summary>
        UseCurrentEntity = OverwriteChange,
        TakeServer = OverwriteChange,
        Server = OverwriteChange
    }
}
