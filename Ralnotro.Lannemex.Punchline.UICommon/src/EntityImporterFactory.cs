/*
 * Maps an external report type to its importer: Baidu gets a new BaiduEntityImporter, and every
 * other value writes a debug message and returns null, which callers must handle.
 */
using Ralnotro.Lannemex.Punchline.Entities;
using Ralnotro.Normezo.Punchline.Feature;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public static class EntityImporterFactory
    {
        #region 获取对应的EntityImporter
        public static IEntityImporter GetEntityImporter(ExternalReportType externalReportType)
        {
            switch (externalReportType)
            {
                case ExternalReportType.Baidu:
                    return new BaiduEntityImporter();
                default:
                    System.Diagnostics.Debug.WriteLine("未处理的类型!");
                    return null;
            }
        }
        #endregion
    }
}
