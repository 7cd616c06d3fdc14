/*
 * Code-behind for a user control that only loads its markup-defined layout in the constructor and
 * holds no other logic.
 */
using System.Windows.Controls;
using Ralnotro.Lannemex.Punchline.UICommon;
using Ralnotro.Lannemex.Punchline.UIControls;
using Ralnotro.Lannemex.Punchline.Entities;
using Ralnotro.Lannemex.Punchline.Metadata;

namespace Ralnotro.Lannemex.Punchline.UI
{
    public partial class AdCompareItem : UserControl
    {
        public AdCompareItem()
        {
            InitializeComponent();
        }
    }
}
