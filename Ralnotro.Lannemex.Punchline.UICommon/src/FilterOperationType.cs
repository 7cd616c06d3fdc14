/*
 * Filter operation modes: none, normal filtering, or applying a filter template.
 */
namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public enum FilterOperationType
    {
        None,
        Normal,
        FilterTemplate
    }
}
