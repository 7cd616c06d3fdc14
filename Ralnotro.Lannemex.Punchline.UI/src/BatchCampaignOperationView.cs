/*
 * Batch operation screen for campaigns. It supplies a BatchCampaignHeader, created in a field
 * initializer, as the header the base view places in its header container.
 */
using Ralnotro.Lannemex.Punchline.UICommon;
using Ralnotro.Lannemex.Punchline.Metadata;

namespace Ralnotro.Lannemex.Punchline.UI
{
    public class BatchCampaignOperationView : BatchOperationView
    {
        private readonly BatchCampaignHeader _batchCampaignHeader = new BatchCampaignHeader();

        public BatchCampaignOperationView()
        {
        }

        protected override BatchHeader GetBatchHeader()
        {
            return _batchCampaignHeader;
        }
    }
}
