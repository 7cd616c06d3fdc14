/*
 * Management actions: none, create, edit, delete, or resolve a conflict.
 */
namespace Ralnotro.Lannemex.Punchline.UICommon
{
	public enum ManagementAction
	{
		None,
		New,
		Edit,
		Delete,
        ResolveConflict
	}
}
