/*
 * WPF user control whose code-behind only builds its XAML-declared content.
 */
using System.Windows;
using System.Windows.Controls;
using Ralnotro.Lannemex.Punchline.EntityConflict;
using Ralnotro.Lannemex.Punchline.EntityQuery;

namespace Ralnotro.Lannemex.Punchline.UI
{
    /// <summary>
    /// ConflictResolveOptionView.xaml 的交互逻辑
    /// </summary>
    public partial class ConflictResolveOptionView : UserControl
    {
        public ConflictResolveOptionView()
        {
            // Keep this first; code touching named elements needs it.
            this.InitializeComponent();
        }
    }
}
