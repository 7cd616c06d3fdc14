/*
 * Code-behind for the about view user control; its constructor only loads the XAML-defined
 * content.
 */
using System.Windows.Controls;

namespace Ralnotro.Lannemex.Punchline.UI
{
    /// <summary>
    /// AboutView交互逻辑
    /// </summary>
    public partial class AboutView : UserControl
    {
        public AboutView()
        {
            this.InitializeComponent();
        }
    }
}
