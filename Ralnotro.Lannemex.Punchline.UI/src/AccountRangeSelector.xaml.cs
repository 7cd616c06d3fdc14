/*
 * Code-behind for a XAML-defined view that only loads its markup.
 */
using Ralnotro.Lannemex.Punchline.Entities;
using Ralnotro.Lannemex.Punchline.EntityQuery;

namespace Ralnotro.Lannemex.Punchline.UI
{
    /// <summary>
    /// AccountRangeSelector.xaml 的交互逻辑
    /// </summary>
    public partial class AccountRangeSelector
    {
        public AccountRangeSelector()
        {
            // Named XAML elements stay null until this call.
            this.InitializeComponent();
        }
    }
}
