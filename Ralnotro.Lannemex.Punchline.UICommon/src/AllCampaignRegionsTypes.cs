/*
 * Offers the two campaign-region choices, all regions or not all, as a fixed read-only list of
 * display wrappers. Instance builds one object on its first read and returns that same object
 * afterwards.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Ralnotro.Lannemex.Punchline.Entities;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public class AllCampaignRegionsTypes : ReadOnlyCollection<DisplayCampaignRegionsTypes>
    {
        private static AllCampaignRegionsTypes _instance;

        /// <summary>
        /// Every instance, whether shared or made here, wraps the same static list, because static
        /// field initializers run before any constructor.
        /// </summary>
        public AllCampaignRegionsTypes()
            : base(list)
        {
            
        }

        public static AllCampaignRegionsTypes Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new AllCampaignRegionsTypes();
                }

                return _instance;
            }
        }

        private static IList<DisplayCampaignRegionsTypes> list = new List<DisplayCampaignRegionsTypes>
        {
            new DisplayCampaignRegionsTypes(CampaignRegionsType.IsAllCampaignRegions),
            new DisplayCampaignRegionsTypes(CampaignRegionsType.IsNotAllCampaignRegions),
        };

    }
}
