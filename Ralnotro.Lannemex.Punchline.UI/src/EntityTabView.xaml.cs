/*
 * Declares a plain holder that groups one entity tab's view, its view model and its layout
 * document, so the three can be passed around together.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Ralnotro.Lannemex.Punchline.Metadata;
using Ralnotro.Lannemex.Punchline.UICommon;
using Ralnotro.Lannemex.Punchline.UIControls;

namespace Ralnotro.Lannemex.Punchline.UI
{
    public class EntityTabInfo
    {
        public EntityTabBaseView View { get; set; }
        public EntityTabViewModel ViewModel { get; set; }
        public CustomLayoutDocument Document { get; set; }
    }
}
