/*
 * Supplies the ad variant of the batch operation view model, reporting EntityType.Ad and returning
 * the same BatchAdHeaderViewModel, created with the instance, on every header read.
 */
using Ralnotro.Lannemex.Punchline.Entities;
using EntityType = Ralnotro.Lannemex.Punchline.Entities.EntityType;

namespace Ralnotro.Lannemex.Punchline.UI
{
    public class BatchAdOperationViewModel : BatchOperationViewModel
    {
        #region 属性

        private readonly BatchAdHeaderViewModel _batchAdHeaderViewModel = new BatchAdHeaderViewModel();

        public override EntityType EntityType
        {
            get { return EntityType.Ad; }
        }

        public override BatchHeaderViewModel BatchHeaderViewModel
        {
            get { return _batchAdHeaderViewModel; }
        }

        #endregion
    }
}
