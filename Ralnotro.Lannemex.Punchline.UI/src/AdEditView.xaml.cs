/*
 * Code-behind for the ad edit view, built on EntityEditBaseView, whose only member is the
 * constructor loading its markup.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Ralnotro.Lannemex.Punchline.UIControls;

namespace Ralnotro.Lannemex.Punchline.UI
{
    public partial class AdEditView : EntityEditBaseView
    {
        public AdEditView()
        {
            // InitializeComponent must run before any named element from the XAML is usable.
            InitializeComponent();          
        }
    }
}
