/*
 * Lists nine text comparison operators: equality, membership, prefix and suffix tests with their
 * negations, and substring tests. They are passed as a static list to BaseCompareTypes, and
 * Instance lazily creates one shared object.
 */
#region
using System.Collections.Generic;
using Ralnotro.Lannemex.Punchline.EntityQuery;
#endregion
namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public class StringCompareTypes : BaseCompareTypes
    {
        /// <summary>
        /// Every instance shares the single static list, which the static initializer sets before
        /// this constructor first runs.
        /// </summary>
        public StringCompareTypes()
            : base(_compareTypes)
        {
        }

        private static StringCompareTypes _instance;

        public static StringCompareTypes Instance
        {
            get
            {
                // The field is null only until the first read; after that the same object is
                // returned.
                if (_instance == null)
                {
                    _instance = new StringCompareTypes();
                }
                return _instance;
            }
        }


        /// <summary>
        /// In, StartsWith, EndsWith and Contains each have a negated partner here, while Equal has
        /// none. Null tests belong to StringCompareTypesWithNull.
        /// </summary>
        private static readonly IEnumerable<CompareType> _compareTypes = new List<CompareType>
                                                                             {

                                                                                 CompareType.Equal,
                                                                                 CompareType.In,
                                                                                 CompareType.NotIn,
                                                                                 CompareType.StartsWith,
                                                                                 CompareType.EndsWith,
                                                                                 CompareType.NotStartsWith,
                                                                                 CompareType.NotEndsWith,

                                                                                 CompareType.Contains,
                                                                                 CompareType.NotContains,
                                                                             };
    }
}
