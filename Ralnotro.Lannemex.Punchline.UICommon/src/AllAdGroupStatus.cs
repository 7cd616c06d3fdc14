/*
 * Exposes the ad group statuses offered in the UI as a fixed read-only list, Enabled then Paused,
 * with each wrapped in a DisplayAdGroupStatus and a lazily created shared instance.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Ralnotro.Lannemex.Punchline.Entities;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public class AllAdGroupStatus : ReadOnlyCollection<DisplayAdGroupStatus>
    {
        private static AllAdGroupStatus _instance;

        public AllAdGroupStatus()
            : base(list)
        {
        }

        /// <summary>
        /// Built on first read and reused afterwards; the public constructor can still make more
        /// instances, and they all wrap the same static list.
        /// </summary>
        public static AllAdGroupStatus Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new AllAdGroupStatus();
                }
                return _instance;
            }
        }



        private static IList<DisplayAdGroupStatus> list = new List<DisplayAdGroupStatus>()
        {
            new DisplayAdGroupStatus(AdGroupStatus.Enabled),
            new DisplayAdGroupStatus(AdGroupStatus.Paused)
        };
    }
}
