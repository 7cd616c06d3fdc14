using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Ralnotro.Lannemex.Punchline.UI
{
    /// <summary>
    /// A base class for all entity edit controls
    /// </summary>
    public abstract class EntityEditBaseView : System.Windows.Controls.UserControl
    {
    }
}
