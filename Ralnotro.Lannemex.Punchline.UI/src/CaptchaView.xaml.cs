using System.Windows.Controls;

namespace Ralnotro.Lannemex.Punchline.UI
{
    /// <summary>
    /// Interaction logic for CaptchaView.xaml
    /// </summary>
    public partial class CaptchaView : UserControl
    {
        public CaptchaView()
        {
            // The Captcha field stays null until this loads the XAML.
            InitializeComponent();
        }
    }
}
