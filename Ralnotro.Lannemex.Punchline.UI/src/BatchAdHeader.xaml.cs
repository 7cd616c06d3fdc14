using System.Windows;
using System.Windows.Controls;
using Ralnotro.Lannemex.Punchline.Metadata;
using Ralnotro.Lannemex.Punchline.EntityQuery;
namespace Ralnotro.Lannemex.Punchline.UI
{
    /// <summary>
    /// Interaction logic for BatchAdHeader.xaml
    /// </summary>
    public partial class BatchAdHeader 
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BatchAdHeader"/> class.
        /// </summary>
        public BatchAdHeader()
        {
            // The base class comes from the XAML root element, BatchHeader, so this partial
            // declares none itself.
            InitializeComponent();
        }
    }
}
