/*
 * Checks MethodRetry.Try: a failed call is retried until one succeeds, steady failures rethrow the
 * last exception once the retry count is spent, and an already cancelled token ends retrying after
 * the first call.
 */
using System;
using System.Threading;
using Ralnotro.Lannemex.Punchline.Common;
using Xunit;

namespace Ralnotro.Punchline.Tests.Common
{
    public class MethodRetryTests
    {
        [Fact]
        public void RetriesAfterAFailureThenSucceeds()
        {
            var calls = 0;

            MethodRetry.Try(() =>
            {
                calls++;
                if (calls == 1)
                {
                    throw new TimeoutException();
                }
            }, 3, CancellationToken.None);

            // The first call throws and the second returns, so no third call is made.
            Assert.Equal(2, calls);
        }

        [Fact]
        public void GivesUpAfterRetryTimesWithTheLastFailure_CancelledTokenStopsRetrying()
        {
            var calls = 0;

            var ex = Assert.Throws<InvalidOperationException>(() => MethodRetry.Try(() =>
            {
                calls++;
                throw new InvalidOperationException("attempt " + calls);
            }, 2));

            Assert.Equal(2, calls);
            // A retry count of 2 means two calls in all, and the exception that escapes is the
            // second one's.
            Assert.Equal("attempt 2", ex.Message);

            calls = 0;
            var cancelled = new CancellationToken(true);

            Assert.Throws<OperationCanceledException>(() => MethodRetry.Try(() =>
            {
                calls++;
                throw new TimeoutException();
            }, 3, cancelled));

            // One call still runs before the cancelled token stops the retries.
            Assert.Equal(1, calls);
        }
    }
}
