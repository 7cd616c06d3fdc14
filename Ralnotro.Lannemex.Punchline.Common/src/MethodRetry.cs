/*
 * Runs an action for up to a given number of attempts. After each failed attempt except the last,
 * it pauses RETRY_INTERVAL seconds; the last attempt's exception is rethrown. A successful attempt
 * ends the loop at once, and with zero or fewer attempts the action never runs.
 */
using System;
using System.Diagnostics;
using System.Threading;
using Common.Logging;

namespace Ralnotro.Lannemex.Punchline.Common
{
    public class MethodRetry
    {
        public const int RETRY_INTERVAL = 3;    //wait seconds between retry action.
        /// <summary>
        /// Nothing in this class sets the event, so each wait lasts the full interval.
        /// </summary>
        static readonly AutoResetEvent waitHanle = new AutoResetEvent(false);

        public static void Try(Action action, int retryTimes, CancellationToken token)
        {
            var times = 0;
            while (times < retryTimes)
            {
                try
                {
                    action();
                    break;
                }
                catch (Exception)
                {
                    // Cancellation is checked only after a failure, so a cancelled token stops
                    // retrying with OperationCanceledException instead of the action's own error.
                    token.ThrowIfCancellationRequested();
                    if (times == retryTimes - 1)
                    {
                        throw;
                    }
                    WaitHandle.WaitAny(new WaitHandle[] { waitHanle }, RETRY_INTERVAL * 1000);
                }
                times++;
            }
        }

        public static void Try(Action action, int retryTimes)
        {
            var times = 0;
            while (times < retryTimes)
            {
                try
                {
                    action();
                    break;
                }
                catch (Exception)
                {
                    if (times == retryTimes - 1)
                    {
                        throw;
                    }
                    WaitHandle.WaitAny(new WaitHandle[] { waitHanle }, RETRY_INTERVAL * 1000);
                }
                times++;
            }
        }
        [DebuggerStepThrough]
        public static void Try(Action action)
        {
            // Three attempts, so there are at most two 3-second waits.
            Try(action, 3);
        }
    }
}
