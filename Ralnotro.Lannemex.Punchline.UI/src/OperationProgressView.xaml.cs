using System.Windows.Controls;

namespace Ralnotro.Lannemex.Punchline.UI
{
    /// <summary>
    ///     操作进度视图，DataContext 为 OperationProgressViewModel
    /// </summary>
    public partial class OperationProgressView : UserControl
    {
        public OperationProgressView()
        {
            InitializeComponent();
        }
    }
}
