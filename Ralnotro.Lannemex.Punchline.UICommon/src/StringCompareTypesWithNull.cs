/*
 * Gives the nine text comparison operators plus IsNullString and IsNotNullString, eleven in all,
 * for text values that may be missing. Each constructor call hands the static list to
 * BaseCompareTypes, and Instance builds one shared object on first read.
 */
#region
using System.Collections.Generic;
using Ralnotro.Lannemex.Punchline.EntityQuery;
#endregion
namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public class StringCompareTypesWithNull : BaseCompareTypes
    {
        /// <summary>
        /// The static list is initialized before any instance can exist, because no static
        /// initializer above it creates one. The base constructor therefore gets the filled list.
        /// </summary>
        public StringCompareTypesWithNull()
            : base(_compareTypes)
        {
        }

        private static StringCompareTypesWithNull _instance;

        public static StringCompareTypesWithNull Instance
        {
            get
            {
                // The first read creates the object; later reads reuse it.
                if (_instance == null)
                {
                    _instance = new StringCompareTypesWithNull();
                }
                return _instance;
            }
        }


        /// <summary>
        /// The text-specific IsNullString and IsNotNullString are appended after the nine entries
        /// of StringCompareTypes. They are used here instead of the IsNull and IsNotNull found in
        /// the date-time and numeric variants.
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
                                            CompareType.IsNullString,
                                            CompareType.IsNotNullString,
                                                                             };
    }
}
