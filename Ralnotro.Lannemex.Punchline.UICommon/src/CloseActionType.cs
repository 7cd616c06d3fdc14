/*
 * Close behaviours: go to the system tray or exit; the tray option is zero, so it is the default.
 */
namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public enum CloseActionType
    {
        CloseToSystemTray,
        Exit
    }
}
