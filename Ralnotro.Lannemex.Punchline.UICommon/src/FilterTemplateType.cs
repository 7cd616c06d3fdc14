/*
 * Template kinds in numbered blocks; implicit members count up from the block start, so IsPaused
 * is 201 and Delete is 402.
 */
namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public enum FilterTemplateType
    {
        None,
        IsEnabled = 200,
        IsPaused,
        IsPending,
        IsReject,
        Add = 400,
        Edit,
        Delete,
        DuplicatedKeywords = 500,
        NoWildcardAd = 600,
        CustomType = 10000,
    }
}
