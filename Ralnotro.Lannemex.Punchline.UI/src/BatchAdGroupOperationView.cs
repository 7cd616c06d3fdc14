/*
 * Batch operation screen for ad groups. It supplies a BatchAdGroupHeader, created in a field
 * initializer, as the header the base view places in its header container.
 */
using Ralnotro.Lannemex.Punchline.UICommon;
using Ralnotro.Lannemex.Punchline.Metadata;

namespace Ralnotro.Lannemex.Punchline.UI
{
    public class BatchAdGroupOperationView : BatchOperationView
    {
        private readonly BatchAdGroupHeader _batchAdGroupHeader = new BatchAdGroupHeader();

        public BatchAdGroupOperationView()
        {
        }

        protected override BatchHeader GetBatchHeader()
        {
            return _batchAdGroupHeader;
        }
    }
}
