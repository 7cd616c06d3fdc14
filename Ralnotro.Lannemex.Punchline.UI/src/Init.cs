using Ralnotro.Lannemex.Punchline.EntityProvider;
using Ralnotro.Lannemex.Punchline.UICommon;

namespace Ralnotro.Lannemex.Punchline.UI
{
    /// <summary>
    /// Holds the entry point for start-up initialization.
    /// </summary>
    public static class Init
    {
        /// <summary>
        /// Readies the data layer, the shared context (regions, filter templates) and the grid
        /// column definitions, then checks for an update. PropertyConfigs reads the application
        /// resources, so this runs after App.xaml has loaded them.
        /// </summary>
        public static void Initializate()
        {
            EntityProviderFactory.Initialize();
            CurrentContext.Init();
            PropertyConfigs.Init();
            UpdateChecker.CheckUpdate();
        }
    }
}
