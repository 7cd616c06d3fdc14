using System.Windows;
using System.Windows.Controls;
using Ralnotro.Lannemex.Punchline.Metadata;
using Ralnotro.Lannemex.Punchline.EntityQuery;
namespace Ralnotro.Lannemex.Punchline.UI
{
    /// <summary>
    /// Interaction logic for BatchAdGroupHeader.xaml
    /// </summary>
    public partial class BatchAdGroupHeader
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BatchAdGroupHeader"/> class.
        /// </summary>
        public BatchAdGroupHeader()
        {
            // Loads the layout and assigns the LayoutRoot field, which stays null until this call,
            // so keep it first.
            InitializeComponent();
        }
    }
}
