/*
 * Navigation contract: close with a nullable bool result, go back or forward, navigate to a URL,
 * or switch visual state.
 */
using Ralnotro.Lannemex.Punchline.Entities;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public interface IViewSwitcher
    {
        void Close(bool? result);

        void GoBack();
        void GoForward();
        void Navigate(string url);

        void GoToState(string state);
    }
}
