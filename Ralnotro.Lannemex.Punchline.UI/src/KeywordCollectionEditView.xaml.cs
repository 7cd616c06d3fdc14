/*
 * Code-behind for a WPF user control that builds its XAML content, then passes itself to
 * EntityEditBaseView.AttachEditItems.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Ralnotro.Lannemex.Punchline.UICommon;


namespace Ralnotro.Lannemex.Punchline.UI
{
    public partial class KeywordCollectionEditView : UserControl
    {
        public KeywordCollectionEditView()
        {
            InitializeComponent();
            // Runs on every Loaded event, which WPF may raise more than once.
            this.Loaded += (sender, e) => EntityEditBaseView.AttachEditItems(this);
        }
    }
}
