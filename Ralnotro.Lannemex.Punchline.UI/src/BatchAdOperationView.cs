/*
 * Batch operation screen for ads. It supplies a BatchAdHeader instance as the header the base view
 * places in its header container.
 */
using Ralnotro.Lannemex.Punchline.UICommon;
using Ralnotro.Lannemex.Punchline.Metadata;

namespace Ralnotro.Lannemex.Punchline.UI
{
    public class BatchAdOperationView : BatchOperationView
    {
        private readonly BatchAdHeader _batchAdHeader = new BatchAdHeader();

        public BatchAdOperationView()
        {
        }

        protected override BatchHeader GetBatchHeader()
        {
            return _batchAdHeader;
        }
    }
}
