/*
 * Supplies the ad-group variant of the batch operation view model: it reports EntityType.AdGroup
 * and returns one header view model, created with the instance, as its batch header.
 */
using Ralnotro.Lannemex.Punchline.Entities;
using EntityType = Ralnotro.Lannemex.Punchline.Entities.EntityType;

namespace Ralnotro.Lannemex.Punchline.UI
{
    public class BatchAdGroupOperationViewModel : BatchOperationViewModel
    {
        #region 属性

        private readonly BatchAdGroupHeaderViewModel _batchAdGroupHeaderViewModel = new BatchAdGroupHeaderViewModel();

        public override EntityType EntityType
        {
            get { return EntityType.AdGroup; }
        }

        public override BatchHeaderViewModel BatchHeaderViewModel
        {
            get { return _batchAdGroupHeaderViewModel; }
        }

        #endregion
    }
}
