/*
 * Code-behind for a WPF user control; its constructor only loads the XAML-defined content.
 */
using System.Windows.Controls;


namespace Ralnotro.Lannemex.Punchline.UI
{
    /// <summary>
    /// Interaction logic for DownloadUpdateExeView.xaml
    /// </summary>
    public partial class DownloadUpdateExeView : UserControl
    {
        public DownloadUpdateExeView()
        {
            InitializeComponent();
        }
    }
}
