/*
 * Event arguments carrying a settable campaign list, which stays null unless assigned.
 */
using System;
using System.Collections.Generic;
using Ralnotro.Lannemex.Punchline.Entities;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public class DownloadNewestCampaignsEventArgs:EventArgs
    {
        public List<Campaign> Campaigns { get; set; }
    }
}
