/*
 * Code-behind for a WPF user control whose constructor just builds its XAML-defined content.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;


namespace Ralnotro.Lannemex.Punchline.UI
{
    public partial class UpdateView : UserControl
    {
        public UpdateView()
        {
            this.InitializeComponent();
        }
    }
}
