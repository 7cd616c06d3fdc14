/*
 * Message kinds for notifications about the account collection, account structure, current
 * account, conflicts and filter templates.
 */
namespace Ralnotro.Lannemex.Punchline.UICommon
{
	public enum NotifyMessageType
    {
        None,
        AccountCollectionChanged,
        AccountStructureChanged,
        ConflictStatusChanged,
        CurrentAccountChanged,
        FilterTemplatesReloaded
    }
}
