/*
 * Code-behind for a user control whose constructor only loads its markup via InitializeComponent.
 */
using System.Windows.Controls;

namespace Ralnotro.Lannemex.Punchline.UI {
    
    
    /// <summary>
    /// CloseActionView
    /// </summary>
    public partial class CloseActionView : UserControl {
        
        public CloseActionView() {
            InitializeComponent();
        }
    }
}
