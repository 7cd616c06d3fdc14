namespace Ralnotro.Lannemex.Punchline.UI
{
    /// <summary>
    ///     账户信息下载类型
    /// </summary>
    public enum AccountInfoDownloadType
    {
        /// <summary>
        ///     下载账户结构
        /// </summary>
        AccountStructure,

        /// <summary>
        ///     下载最近的修改
        /// </summary>
        RecentChange
    }
}
