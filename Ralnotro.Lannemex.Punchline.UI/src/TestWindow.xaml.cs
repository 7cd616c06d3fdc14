using System.Windows;

namespace Ralnotro.Lannemex.Punchline.UI
{
    /// <summary>
    ///     测试窗口（仅在 AppVariables.IsTest 时由菜单打开）
    /// </summary>
    public partial class TestWindow : Window
    {
        /// <summary>
        /// Opened from the menu when AppVariables.IsTest is set; this class adds nothing beyond its
        /// XAML.
        /// </summary>
        public TestWindow()
        {
            InitializeComponent();
        }
    }
}
