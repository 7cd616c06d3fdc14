/*
 * Lists the external report types as a read-only list of DisplayExternalReportType, holding only
 * the Baidu entry. A lazily created Instance shares the list.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public class AllExternalReportTypes : ReadOnlyCollection<DisplayExternalReportType>
    {
        static AllExternalReportTypes _instance;

        /// <summary>
        /// This static initializer runs before any instance is built, so base always wraps this one
        /// shared list.
        /// </summary>
        static IList<DisplayExternalReportType> _list = new List<DisplayExternalReportType>()
            {
                new DisplayExternalReportType(ExternalReportType.Baidu)
            };

        public AllExternalReportTypes() : base(_list)
        {
            
        }

        public static AllExternalReportTypes Instance
        {
            get
            {
                if(_instance == null)
                {
                    _instance = new AllExternalReportTypes();
                }
                return _instance;
            }
        }
    }
}
