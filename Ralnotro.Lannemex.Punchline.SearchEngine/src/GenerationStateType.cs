/*
 * Four lifecycle states: Pending and Processing come before the outcomes Success or Failed.
 */
namespace Ralnotro.Lannemex.Punchline.SearchEngine
{
    public enum GenerationStateType
    {
        Pending,
        Processing,
        Success,
        Failed
    }
}
