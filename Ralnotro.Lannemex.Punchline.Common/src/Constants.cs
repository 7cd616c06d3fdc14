/*
 * Shared compile-time constants for a batch size and a retry count.
 */
namespace Ralnotro.Lannemex.Punchline.Common
{
    public class Constants
    {
        public const int BATCHSIZE = 500;
        public const int RETRY_TIMES = 3;
    }
}
