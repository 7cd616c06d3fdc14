/*
 * Supplies one shared column builder that reports EntityType.Campaign; every other behavior is
 * inherited from BaseColumnBuilder.
 */
using Ralnotro.Lannemex.Punchline.Entities;
using Ralnotro.Lannemex.Punchline.UIControls;

namespace Ralnotro.Lannemex.Punchline.UI
{
    public class CampaignColumnBuilder : BaseColumnBuilder
    {
        private static CampaignColumnBuilder _instance;

        /// <summary>
        /// Private, so Instance is the only way to get one.
        /// </summary>
        private CampaignColumnBuilder()
        {

        }

        public static CampaignColumnBuilder Instance
        {
            get
            {
                // Built on the first read; each later read gets the same object.
                if (_instance == null)
                {
                    _instance = new CampaignColumnBuilder();
                }

                return _instance;
            }
        }

        public override EntityType EntityType
        {
            get { return EntityType.Campaign; }
        }
    }
}
