/*
 * Progress report carrying a total count and a finished count.
 */
using System;

namespace Ralnotro.Lannemex.Punchline.Common
{
    public class ProcessingEventArgs : EventArgs
    {
        public int TotalCount { get; set; }
        public int FinishedCount { get; set; }
        public double ProgressPercentage
        {
            get
            {
                // This is a fraction, not a percent: 25 of 100 gives 0.25. A total of zero reads
                // as complete, 1.0.
                return TotalCount == 0 ? 1.0 : (1.0 * FinishedCount / TotalCount);
            }
        }
    }
}
