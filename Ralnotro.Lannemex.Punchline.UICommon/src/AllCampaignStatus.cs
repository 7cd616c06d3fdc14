/*
 * Lists the campaign statuses the UI can pick from, Enabled and Paused in that order, as a
 * read-only collection of DisplayCampaignStatus items reachable through a shared Instance.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Ralnotro.Lannemex.Punchline.Entities;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public class AllCampaignStatus : ReadOnlyCollection<DisplayCampaignStatus>
    {
        private static AllCampaignStatus _instance;

        public AllCampaignStatus() : base(list)
        {
        }

        /// <summary>
        /// Built lazily on first access and cached in _instance, so every later read returns that
        /// same object rather than a new collection.
        /// </summary>
        public static AllCampaignStatus Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new AllCampaignStatus();
                }
                return _instance;
            }
        }


        private static IList<DisplayCampaignStatus> list = new List<DisplayCampaignStatus>()
                                                               {
                                                                   new DisplayCampaignStatus(CampaignStatus.Enabled),
                                                                   new DisplayCampaignStatus(CampaignStatus.Paused)
                                                               };
    }
}
