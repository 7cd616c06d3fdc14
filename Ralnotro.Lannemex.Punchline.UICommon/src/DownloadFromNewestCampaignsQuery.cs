using System.Collections.Generic;
using Ralnotro.Lannemex.Punchline.EntitySynchronization;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    /// <summary>
    /// Names the account and the campaign IDs that DownloadFromNewestCampaignsManager downloads.
    /// </summary>
    public class DownloadFromNewestCampaignsQuery : BaseDownloadQuery
    {
        public int AccountKey { get; set; }

        public IEnumerable<long> CampaignIDs { get; set; }


        /// <summary>
        /// Keep-local or take-server, passed on to the download.
        /// </summary>
        public DownloadOption Option { get; set; }
    }
}
