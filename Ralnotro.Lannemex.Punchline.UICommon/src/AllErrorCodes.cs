/*
 * Lists the known error codes as a read-only list of DisplayErrorCode, with one entry for a failed
 * Baidu report import. Instance creates the list once and shares it.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Ralnotro.Lannemex.Punchline.Enviroment;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public class AllErrorCodes : ReadOnlyCollection<DisplayErrorCode>
    {
        static AllErrorCodes _instance;
        public AllErrorCodes() : base(list)
        {

        }

        public static AllErrorCodes Instance
        {
            get
            {
                // The list is created on first access and reused afterwards.
                if (_instance == null)
                {
                    _instance = new AllErrorCodes();
                }
                return _instance;
            }
        }

        static IList<DisplayErrorCode> list = new List<DisplayErrorCode>
            {
                new DisplayErrorCode(ErrorCode.BaiduReportImportFailed)
            };
    }
}
