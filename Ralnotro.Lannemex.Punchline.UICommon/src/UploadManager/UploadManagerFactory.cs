/*
 * Picks an upload manager class by the runtime type of the query and constructs it, and each
 * construction registers the new manager with the global notify center. A query of any other type,
 * or null, throws InvalidOperationException.
 */
using System;

namespace Ralnotro.Lannemex.Punchline.UICommon.UploadManager
{
    public static class UploadManagerFactory
    {
        public static void Upload(BaseUploadQuery uploadQuery)
        {
            if (uploadQuery is UploadQuery)
            {
                CommonUploadManager commonUploadManager = new CommonUploadManager();
            }
            else if (uploadQuery is UploadAllQuery)
            {
                UploadAllManager uploadAllManager = new UploadAllManager();
            }
            else if (uploadQuery is UploadAllOfTargetTypeQuety)
            {
                UploadAllOfTargetTypeManager uploadAllOfTargetTypeManager = new UploadAllOfTargetTypeManager();
            }
            else
            {
                throw new InvalidOperationException("不支持的类型！");
            }

        }
    }
}
