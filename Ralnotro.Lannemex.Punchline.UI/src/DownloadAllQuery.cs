/*
 * Query for downloading all data of one account: the local account key and the download option.
 */
using Ralnotro.Lannemex.Punchline.EntitySynchronization;
using Ralnotro.Lannemex.Punchline.UICommon;

namespace Ralnotro.Lannemex.Punchline.UI
{
    /// <summary>
    ///     下载账户全部数据的查询
    /// </summary>
    public class DownloadAllQuery : BaseDownloadQuery
    {
        public int AccountKey { get; set; }

        public DownloadOption Option { get; set; }
    }
}
