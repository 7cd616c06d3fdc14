namespace Ralnotro.Lannemex.Punchline.UI
{
    using System.Windows;
    using System.Windows.Controls;
    using Ralnotro.Lannemex.Punchline.UICommon;

    /// <summary>
    /// This class keeps a Grid named MainGrid.  Note:
    /// 
    /// 1.  Don't change the name of MainGrid
    /// 2.  Don't move the definition of MainGrid in XAML
    /// </summary>
    public partial class PropertyAdvancedEditView : UserControl, IGridProvider, IViewProvider
    {
        /// <summary>
        /// Explicit, so this control's own resources are reached this way only through an
        /// IViewProvider reference.
        /// </summary>
        ResourceDictionary IViewProvider.Resources => this.Resources;

        public PropertyAdvancedEditView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Returns the inner MainGrid, not LayoutRoot; the field exists only while the XAML keeps
        /// that x:Name.
        /// </summary>
        public Grid Grid
        {
            get
            {
                return this.MainGrid;
            }
        }
    }
}
