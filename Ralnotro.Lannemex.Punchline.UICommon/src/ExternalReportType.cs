/*
 * External report sources: none or Baidu, with None as the default zero value.
 */
namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public enum ExternalReportType
    {
        None,
        Baidu
    }
}
