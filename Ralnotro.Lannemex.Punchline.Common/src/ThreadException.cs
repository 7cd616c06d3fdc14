using System;

namespace Ralnotro.Lannemex.Punchline.Common
{
    /// <summary>
    /// A worker thread's failure, raised on the calling thread with the worker's exception inside.
    /// </summary>
    public class ThreadException : Exception
    {
        public ThreadException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
