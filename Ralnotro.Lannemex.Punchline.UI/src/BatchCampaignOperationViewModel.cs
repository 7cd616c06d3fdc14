/*
 * Batch campaign operation view model: it tells the base class the entity type is Campaign and
 * exposes a BatchCampaignHeaderViewModel as its header view model.
 */
using Ralnotro.Lannemex.Punchline.Entities;

using Ralnotro.Lannemex.Punchline.Metadata;

namespace Ralnotro.Lannemex.Punchline.UI
{
    public class BatchCampaignOperationViewModel:BatchOperationViewModel
    {
        /// <summary>
        /// Created once with this view model, so every read of BatchHeaderViewModel returns the
        /// same instance and its state persists.
        /// </summary>
        private readonly BatchCampaignHeaderViewModel _batchCampaignHeaderViewModel=new BatchCampaignHeaderViewModel();

        public override EntityType EntityType
        {
            get { return EntityType.Campaign; }
        }
    
        public override BatchHeaderViewModel BatchHeaderViewModel
        {
            get
            {
                return _batchCampaignHeaderViewModel;
            }
        }
    }
}
