/*
 * Batch operation screen for keywords. It supplies a BatchKeywordHeader, created in a field
 * initializer, as the header the base view places in its header container.
 */
using Ralnotro.Lannemex.Punchline.UICommon;
using Ralnotro.Lannemex.Punchline.Metadata;

namespace Ralnotro.Lannemex.Punchline.UI
{
    public class BatchKeywordOperationView : BatchOperationView
    {
        private readonly BatchKeywordHeader _batchKeywordHeader = new BatchKeywordHeader();

        public BatchKeywordOperationView()
        {
        }

        protected override BatchHeader GetBatchHeader()
        {
            return _batchKeywordHeader;
        }
    }
}
