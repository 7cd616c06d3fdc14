using System.Windows;
using System.Windows.Controls;
using Ralnotro.Lannemex.Punchline.Metadata;
using Ralnotro.Lannemex.Punchline.EntityQuery;
namespace Ralnotro.Lannemex.Punchline.UI
{
    /// <summary>
    /// Interaction logic for BatchKeywordHeader.xaml
    /// </summary>
    public partial class BatchKeywordHeader
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BatchKeywordHeader"/> class.
        /// </summary>
        public BatchKeywordHeader()
        {
            // Without this call the layout is never loaded, and the header shows no LayoutRoot
            // grid at all.
            InitializeComponent();
        }
    }
}
