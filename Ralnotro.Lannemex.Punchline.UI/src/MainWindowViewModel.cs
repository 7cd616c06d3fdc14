/*
 * Builds the main window's view model, whose constructor runs a static initialization routine once
 * per instance created.
 */
using Ralnotro.Lannemex.Punchline.UICommon;

namespace Ralnotro.Lannemex.Punchline.UI
{
    public class MainWindowViewModel : BaseViewModel
    {
        public MainWindowViewModel()
        {
            this.Init();
        }

        private void Init()
        {
            // Fully qualified so the call reaches the type named Init, not this class's own Init
            // method.
            global::Ralnotro.Lannemex.Punchline.UI.Init.Initializate();
        }
    }
}
