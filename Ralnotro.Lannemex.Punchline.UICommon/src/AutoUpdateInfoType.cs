/*
 * Kinds of auto-update information: none, an update executable, or an update log.
 */
namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public enum AutoUpdateInfoType
    {
        None,
        UpdateExe,
        UpdateLog
    }
}
