/*
 * Provides an abstract WPF UserControl base for batch header views, adding no members of its own.
 */
using System.Windows.Controls;

namespace Ralnotro.Lannemex.Punchline.UI
{
    public abstract class BatchHeader : UserControl
    {
        protected BatchHeader()
        {
        }
    }
}
