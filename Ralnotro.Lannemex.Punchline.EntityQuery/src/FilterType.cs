/*
 * Two values, And as 0 and Or as 1, numbered implicitly.
 */
namespace Ralnotro.Lannemex.Punchline.EntityQuery
{
    public enum FilterType
    {
        And,
        Or
    }
}
