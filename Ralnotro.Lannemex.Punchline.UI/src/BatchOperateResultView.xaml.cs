/*
 * Code-behind for a user control that hands out its ResultList grid through IDataGridProvider and
 * its resources through IViewProvider.
 */
using System.Windows;
using System.Windows.Controls;
using Ralnotro.Lannemex.Punchline.UICommon;

namespace Ralnotro.Lannemex.Punchline.UI {
    
    
    /// <summary>
    /// BatchOperateResultView
    /// </summary>
    public partial class BatchOperateResultView : UserControl, IDataGridProvider, IViewProvider {
        
        public BatchOperateResultView() {
            InitializeComponent();
        }
        
        public DataGrid DataGrid {
            get {
                return ResultList;
            }
        }
        
        /// <summary>
        /// Explicit implementation, so it is reachable only through an IViewProvider reference; it
        /// returns the control's own resource dictionary.
        /// </summary>
        ResourceDictionary IViewProvider.Resources {
            get {
                return this.Resources;
            }
        }
    }
}
