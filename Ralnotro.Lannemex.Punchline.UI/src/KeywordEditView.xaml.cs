/*
 * Code-behind for the keyword edit view; the constructor only builds its XAML-defined content on
 * EntityEditBaseView.
 */
using System.Windows.Controls;
using Ralnotro.Lannemex.Punchline.UIControls;

namespace Ralnotro.Lannemex.Punchline.UI
{
    public partial class KeywordEditView : EntityEditBaseView
    {
        public KeywordEditView()
        {
            InitializeComponent();
        }
    }
}
