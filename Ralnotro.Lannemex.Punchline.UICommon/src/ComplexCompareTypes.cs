/*
 * Builds a compare-type set that holds only Contains and NotContains and hands it to
 * BaseCompareTypes, with a lazily created shared instance.
 */
using System.Collections.Generic;
using Ralnotro.Lannemex.Punchline.EntityQuery;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public class ComplexCompareTypes : BaseCompareTypes
    {
        public ComplexCompareTypes()
            : base(_compareTypes)
        {
        }

        /// <summary>
        /// Because this is static, every instance, whether the shared one or one built through the
        /// public constructor, passes the same two-entry sequence to the base. It is initialized
        /// before any constructor runs.
        /// </summary>
        private static readonly IEnumerable<CompareType> _compareTypes = new List<CompareType>()
                                                                              {
                                                                                  CompareType.Contains,
                                                                                  CompareType.NotContains
                                                                              };

        private static ComplexCompareTypes _instance;
        public static ComplexCompareTypes Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new ComplexCompareTypes();
                }
                return _instance;
            }
        }
    }
}
