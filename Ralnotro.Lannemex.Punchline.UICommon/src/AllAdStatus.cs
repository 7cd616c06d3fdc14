/*
 * Exposes the four ad statuses offered in the UI as a read-only collection of DisplayAdStatus
 * items, with a lazily created shared instance: Enabled, Paused, Reject and Pending, in that
 * order.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Ralnotro.Lannemex.Punchline.Entities;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public class AllAdStatus : ReadOnlyCollection<DisplayAdStatus>
    {
        private static AllAdStatus _instance;

        /// <summary>
        /// Static field initializers run before any instance constructor, so list is already filled
        /// when it reaches the base. ReadOnlyCollection wraps it rather than copying it, so every
        /// instance sees the same items.
        /// </summary>
        public AllAdStatus() : base(list)
        {
        }

        public static AllAdStatus Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new AllAdStatus();
                }
                return _instance;
            }
        }

        private static IList<DisplayAdStatus> list = new List<DisplayAdStatus>()
                                                         {
                                                             new DisplayAdStatus(Ralnotro.Lannemex.Punchline.Entities.AdStatus.Enabled),
                                                             new DisplayAdStatus(Ralnotro.Lannemex.Punchline.Entities.AdStatus.Paused),
                                                             new DisplayAdStatus(Ralnotro.Lannemex.Punchline.Entities.AdStatus.Reject),
                                                             new DisplayAdStatus(Ralnotro.Lannemex.Punchline.Entities.AdStatus.Pending)
                                                         };

    }
}
