/*
 * Observer contract with next, error and completed callbacks for values of T.
 */
using System;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public interface INofityObserver<T>
    {
        void OnCompleted();
        void OnError(Exception error);
        void OnNext(T value);
    }
}
