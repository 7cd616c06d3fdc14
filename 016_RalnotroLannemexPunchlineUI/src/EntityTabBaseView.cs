using Ralnotro.Lannemex.Punchline.UICommon;
using System.Windows.Controls;

namespace Ralnotro.Lannemex.Punchline.UI
{
    public abstract class EntityTabBaseView : UserControl, IDataGridProvider, IViewProvider
    {
        protected EntityTabBaseView()
        {
            // Takes the implicit style keyed on Control; FindResource throws if no such resource
            // can be reached from here or from the application.
            this.Style = (System.Windows.Style)this.FindResource(typeof(Control));
        }


        public abstract DataGrid DataGrid { get;}

        /// <summary>
        /// Explicit implementation so IViewProvider callers get this control's own resource
        /// dictionary.
        /// </summary>
        System.Windows.ResourceDictionary IViewProvider.Resources
        {
            get
            {
                return this.Resources;
            }
        }
    }
}
