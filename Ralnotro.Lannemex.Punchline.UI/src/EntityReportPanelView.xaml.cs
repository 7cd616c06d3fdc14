/*
 * Holds one report view model, created with the panel and replaceable through a plain setter that
 * raises no change notification.
 */
using Ralnotro.Lannemex.Punchline.UICommon;

namespace Ralnotro.Lannemex.Punchline.UI
{
    public class EntityReportPanelViewModel : BaseViewModel
    {
        private EntityReportViewModel _entityReportViewModel = new EntityReportViewModel();

        public EntityReportViewModel EntityReportViewModel
        {
            get { return this._entityReportViewModel; }
            set { this._entityReportViewModel = value; }
        }
    }
}
