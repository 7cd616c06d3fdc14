/*
 * Supplies the keyword statuses offered in the UI as a read-only collection of
 * DisplayKeywordStatus items: Enabled, Paused, Reject and Pending, in that order.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Ralnotro.Lannemex.Punchline.Entities;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public class AllKeywordStatus : ReadOnlyCollection<DisplayKeywordStatus>
    {
        private static AllKeywordStatus _instance;

        public AllKeywordStatus() : base(list)
        {
        }

        /// <summary>
        /// Creates the collection on first access and returns the cached one after that; because
        /// the list is static, any instance holds the same four items.
        /// </summary>
        public static AllKeywordStatus Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new AllKeywordStatus();
                }
                return _instance;
            }
        }


        private static IList<DisplayKeywordStatus> list = new List<DisplayKeywordStatus>()
        {
            new DisplayKeywordStatus(KeywordStatus.Enabled),
            new DisplayKeywordStatus(KeywordStatus.Paused),
            new DisplayKeywordStatus(KeywordStatus.Reject),
            new DisplayKeywordStatus(KeywordStatus.Pending)
        };
    }
}
