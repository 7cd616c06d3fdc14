using System.Windows;
using System.Windows.Controls;
using AvalonDock.Layout;
using Ralnotro.Lannemex.Punchline.UICommon;

namespace Ralnotro.Lannemex.Punchline.UI
{
    /// <summary>
    /// Interaction logic for EntityReportView.xaml
    /// </summary>
    public partial class EntityReportView : UserControl, IEntityReportViewProvider
    {
        public EntityReportView()
        {
            this.InitializeComponent();
            // Applies the implicit Control style explicitly; FindResource throws if no resource
            // keyed by typeof(Control) is reachable, so construction fails without it.
            this.Style = (Style)this.FindResource(typeof(Control));
        }

        /// <summary>
        /// Exposes the named document pane so callers can add report tabs.
        /// </summary>
        public LayoutDocumentPane LayoutDocumentPane
        {
            get { return this.EntityTabContainerProvider; }
        }

        public TreeView TreeView
        {
            get { return this.AccountTreeView; }
        }

        public ComboBox ComboBox
        {
            get { return this.AccountSelector; }
        }

        /// <summary>
        /// Explicit implementation returning this control's own Resources.
        /// </summary>
        ResourceDictionary IViewProvider.Resources { get => this.Resources; }
    }
}
