/*
 * Batch keyword operation view model: it tells the base class the entity type is Keyword and
 * exposes a BatchKeywordHeaderViewModel as its header view model.
 */
using Ralnotro.Lannemex.Punchline.Entities;

using Ralnotro.Lannemex.Punchline.Metadata;

namespace Ralnotro.Lannemex.Punchline.UI
{
    public class BatchKeywordOperationViewModel:BatchOperationViewModel
    {
        /// <summary>
        /// Created once with this view model, so every read of BatchHeaderViewModel returns the
        /// same instance and its state persists.
        /// </summary>
        private readonly BatchKeywordHeaderViewModel _batchKeywordHeaderViewModel=new BatchKeywordHeaderViewModel();

        public override EntityType EntityType
        {
            get { return EntityType.Keyword; }
        }
    
        public override BatchHeaderViewModel BatchHeaderViewModel
        {
            get
            {
                return _batchKeywordHeaderViewModel;
            }
        }
    }
}
