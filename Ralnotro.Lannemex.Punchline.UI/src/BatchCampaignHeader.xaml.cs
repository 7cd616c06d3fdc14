using System.Windows;
using System.Windows.Controls;
using Ralnotro.Lannemex.Punchline.Metadata;
using Ralnotro.Lannemex.Punchline.EntityQuery;

namespace Ralnotro.Lannemex.Punchline.UI
{
    /// <summary>
    /// BatchCampaignHeader.xaml 的交互逻辑
    /// </summary>
    public partial class BatchCampaignHeader
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BatchCampaignHeader"/> class.
        /// </summary>
        public BatchCampaignHeader()
        {
            // Builds the LayoutRoot grid from the layout. Any member touching it must run after
            // this call.
            InitializeComponent();
        }
    }
}
