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
        /// 保留本地修改（服务端版本成为备份）= KeepChange；取服务端版本覆盖本地 = OverwriteChange
        /// </summary>
        UseOldEntity = KeepChange, KeepLocal = KeepChange, Local = KeepChange,
        UseCurrentEntity = OverwriteChange, TakeServer = OverwriteChange, Server = OverwriteChange
    }
}
