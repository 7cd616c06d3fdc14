/*
 * Offers the two campaign time-interval choices, all intervals or not all, as a fixed read-only
 * list of display wrappers, in the same shape as the region-choice list. Instance creates a single
 * object on first read and hands back that same object afterwards.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Ralnotro.Lannemex.Punchline.Entities;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public class AllCampaignTimeIntervalsTypes : ReadOnlyCollection<DisplayCampaignTimeIntervalsTypes>
    {
        private static AllCampaignTimeIntervalsTypes _instance;

        public AllCampaignTimeIntervalsTypes()
            : base(list)
        {
            
        }

        public static AllCampaignTimeIntervalsTypes Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new AllCampaignTimeIntervalsTypes();
                }

                return _instance;
            }
        }

        /// <summary>
        /// Entry order sets the order callers see: the all-intervals entry comes first, at index 0,
        /// and the other at index 1.
        /// </summary>
        private static IList<DisplayCampaignTimeIntervalsTypes> list = new List<DisplayCampaignTimeIntervalsTypes>
        {
            new DisplayCampaignTimeIntervalsTypes(CampaignTimeIntervalsType.IsAllCampaignTimeIntervals),
            new DisplayCampaignTimeIntervalsTypes(CampaignTimeIntervalsType.IsNotAllCampaignTimeIntervals),
        };
    }
}
