/*
 * Provides the keyword match types shown in the UI as a fixed read-only collection, in the order
 * Exact, Phrase, Broad, with each wrapped in a DisplayKeywordMatchType.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Ralnotro.Lannemex.Punchline.Entities;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public class AllKeywordMatchTypes : ReadOnlyCollection<DisplayKeywordMatchType>
    {
        private static AllKeywordMatchTypes _instance;

        public AllKeywordMatchTypes()
            : base(list)
        {
        }

        public static AllKeywordMatchTypes Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new AllKeywordMatchTypes();
                }
                return _instance;
            }
        }



        /// <summary>
        /// Consumers enumerate the items in this order. Every instance, including one made with the
        /// public constructor, shares this list.
        /// </summary>
        private static IList<DisplayKeywordMatchType> list = new List<DisplayKeywordMatchType>()
        {
            new DisplayKeywordMatchType(KeywordMatchType.Exact),
            new DisplayKeywordMatchType(KeywordMatchType.Phrase),
            new DisplayKeywordMatchType(KeywordMatchType.Broad)
        };
    }
}
