/*
 * Error context kinds: normal errors or authorization errors, with Normal as the zero default.
 */
namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public enum ErrorContextType
    {
        Normal,
        AuthorizationError
    }
}
