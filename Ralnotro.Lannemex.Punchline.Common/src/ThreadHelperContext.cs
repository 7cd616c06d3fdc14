/*
 * Read-only state that ThreadHelper.RunMultithreading hands to each worker. It holds the worker's
 * index, from 0 to the thread count minus one; the event the worker must set when it is done; and
 * the shared cancellation token.
 */
using System.Threading;

namespace Ralnotro.Lannemex.Punchline.Common
{
    public class ThreadHelperContext
    {
        private int _index;
        private AutoResetEvent _autoResetEvent;
        private CancellationToken _cancelToken;

        public int Index
        {
            get { return _index; }
        }
        public AutoResetEvent AutoResetEvent
        {
            get { return _autoResetEvent; }
        }
        public CancellationToken CancelToken
        {
            get
            {
                return _cancelToken;
            }
        }

        public ThreadHelperContext(int index, AutoResetEvent autoResetEvent, CancellationToken _cancelToken)
        {
            this._index = index;
            this._autoResetEvent = autoResetEvent;
            // The parameter shares the field's name, so this. is what selects the field.
            this._cancelToken = _cancelToken;
        }
    }
}
