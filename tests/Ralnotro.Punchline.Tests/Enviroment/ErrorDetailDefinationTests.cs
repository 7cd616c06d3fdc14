/*
 * Checks ErrorDetailDefination: a known code maps to its detail, an unknown code maps to the
 * shared UnknownErrorDetail, and ErrorDetails holds an entry for every ErrorCode except NoneError.
 */
using System;
using System.Linq;
using Ralnotro.Lannemex.Punchline.Enviroment;
using Xunit;

namespace Ralnotro.Punchline.Tests.Enviroment
{
    public class ErrorDetailDefinationTests
    {
        [Fact]
        public void KnownCodeFindsItsDetail_UnknownFallsBackToUnknownError()
        {
            // The raw number cast to ErrorCode must resolve to the DuplicateCampaignName detail.
            var detail = ErrorDetailDefination.GetErrorDetail((ErrorCode)30301);

            Assert.Equal(ErrorCode.DuplicateCampaignName, detail.Code);
            Assert.Equal("推广计划名称已存在，不允许重复", ErrorDetailDefination.GetErrorDescription(ErrorCode.CampaignNameAlreadyExists));
            // This confirms first that 12345 is not a defined code, so the fallback below really
            // is tested.
            Assert.False(Enum.IsDefined(typeof(ErrorCode), 12345));
            // Assert.Same checks that the very same UnknownErrorDetail instance is returned, not
            // an equal copy.
            Assert.Same(ErrorDetailDefination.UnknownErrorDetail, ErrorDetailDefination.GetErrorDetail((ErrorCode)12345));
        }

        [Fact]
        public void EveryCodeButNoneErrorHasAnEntryForTheIndexer()
        {
            // Callers index ErrorDetails[ErrorCode.X] directly, which throws for a missing key.
            var missing = Enum.GetValues(typeof(ErrorCode)).Cast<ErrorCode>()
                .Where(c => c != ErrorCode.NoneError && !ErrorDetailDefination.ErrorDetails.ContainsKey(c))
                .ToList();

            Assert.Empty(missing);
        }
    }
}
