/*
 * Completion data of one AsyncWorker run: the base class holds result, error and cancel flag, and
 * AsyncWorkerUserState holds the object passed to Run, or null from Run().
 */
using System;
using System.ComponentModel;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    /// <summary>
    /// AsyncWorker 完成时的参数，带有 Run 时传入的用户状态。
    /// </summary>
    public class AsyncWorkerCompletedEventArgs : RunWorkerCompletedEventArgs
    {
        public AsyncWorkerCompletedEventArgs(object result, Exception error, bool cancelled, object asyncWorkerUserState)
            : base(result, error, cancelled)
        {
            AsyncWorkerUserState = asyncWorkerUserState;
        }

        public object AsyncWorkerUserState { get; private set; }
    }
}
