using System;

namespace Ralnotro.Lannemex.Punchline.SearchEngine
{
    /// <summary>
    /// The server answered ErrorCode.QuotaNotEnough: the account has no API quota left for the call.
    /// </summary>
    [Serializable]
    public class QuotaNotEnoughException : Exception
    {
        public QuotaNotEnoughException()
        {
        }
    }
}
