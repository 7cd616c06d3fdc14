/*
 * Static checks for account, campaign, ad group, keyword and ad fields. Each method returns true
 * on success and always sets an ErrorCode through its out parameter, with _10000 on every success
 * path. Limits come from EntityLimitation, and text lengths are usually counted in GB2312 bytes,
 * where ASCII takes one byte and a Chinese character two. The methods keep no state except the
 * shared encoding, so callers can run them field by field in any order. The URL checks also report
 * isPrefixError, which does not make them fail on its own.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Ralnotro.Lannemex.Punchline.Enviroment;
using Ralnotro.Lannemex.Punchline.Common;

namespace Ralnotro.Lannemex.Punchline.Entities
{
    public static class EntityValidation
    {
        public const int MAX_CAMPAIGN_COUNT = 100;
        public const int MAX_ADGROUP_IN_CAMPAIGN = 1000;
        public const int MAX_KEYWORD_IN_ADGROUP = 5000;
        public const int MAX_AD_IN_ADGROUP = 50;
        /// <summary>
        /// Shared by every byte-length check, so limits count GB2312 bytes rather than chars; a
        /// 10-character Chinese name counts as 20 bytes.
        /// </summary>
        private static Encoding GB2312Encoding = Encoding.GetEncoding("GB2312");

        /// <summary>
        /// Null or zero means no budget and passes. The granularity check runs before the minimum,
        /// so a value failing both reports _20302.
        /// </summary>
        public static bool ValidateAccountBudget(decimal? budget, out ErrorCode errorCode)
        {
            if (!budget.HasValue ||
                budget == 0)
            {
                errorCode = ErrorCode._10000;
                return true;
            }

            if (budget.Value % EntityLimitation.AccountBudgetGranularity != 0)
            {
                errorCode = ErrorCode._20302;
                return false;
            }

            if (budget.Value < EntityLimitation.AccountMinBudget)
            {
                errorCode = ErrorCode._20501;
                return false;
            }

            errorCode = ErrorCode._10000;
            return true;
        }

        #region campaign

        /// <summary>
        /// Null or empty fails with _30201 before any length check; otherwise the GB2312 byte count
        /// must not exceed the maximum.
        /// </summary>
        public static bool ValidateCampaignName(string campaignName, out ErrorCode errorCode)
        {
            if (string.IsNullOrEmpty(campaignName))
            {
                errorCode = ErrorCode._30201;
                return false;
            }

            int byteCount = GB2312Encoding.GetByteCount(campaignName);
            if (byteCount > EntityLimitation.CampaignNameMaxLength)
            {
                errorCode = ErrorCode._30401;
                return false;
            }

            errorCode = ErrorCode._10000;
            return true;
        }

        /// <summary>
        /// Accepts every status, including numeric values with no named member.
        /// </summary>
        public static bool ValidateCampaignStatus(CampaignStatus campaignStatus, out ErrorCode errorCode)
        {
            errorCode = ErrorCode._10000;
            return true;
        }

        /// <summary>
        /// Null or zero passes as no budget. A value with a fraction fails: 50.5 % 1 is 0.5, giving
        /// _30503, while 50 % 1 is 0, so 50 goes on to the minimum check.
        /// </summary>
        public static bool ValidateCampaignBudget(decimal? budget, out ErrorCode errorCode)
        {
            if (!budget.HasValue ||
                budget == 0)
            {
                errorCode = ErrorCode._10000;
                return true;
            }

            if (budget.Value % 1 != 0)
            {
                errorCode = ErrorCode._30503;
                return false;
            }

            if (budget.Value < EntityLimitation.CampaignMinBudget)
            {
                errorCode = ErrorCode._30501;
                return false;
            }

            errorCode = ErrorCode._10000;
            return true;
        }

        /// <summary>
        /// Accepts any schedule set, null included.
        /// </summary>
        public static bool ValidateCampaignSchedules(IEnumerable<Schedule> schedules, out ErrorCode errorCode)
        {
            errorCode = ErrorCode._10000;
            return true;
        }

        /// <summary>
        /// A null or empty list passes. Each ID is searched linearly in Regions.All, and the loop
        /// stops at the first unknown ID, which gives _30602.
        /// </summary>
        public static bool ValidateCampaignRegions(List<int> regionIDs, out ErrorCode errorCode)
        {
            bool isSupported = true;
            if (regionIDs != null)
            {
                foreach (var regionID in regionIDs)
                {
                    if (!Regions.All.Any(p => p.ID == regionID))
                    {
                        isSupported = false;
                        break;
                    }
                }
            }

            if (!isSupported)
            {
                errorCode = ErrorCode._30602;
                return false;
            }

            errorCode = ErrorCode._10000;
            return true;
        }

        /// <summary>
        /// A missing start date and one set to default(DateTime) both fail with the same code as a
        /// past date.
        /// </summary>
        public static bool ValidateCampaignStartDate(DateTime? startDate, out ErrorCode errorCode)
        {
            if (startDate == null || startDate.Value == default(DateTime))
            {
                errorCode = ErrorCode._141001;
                return false;
            }

            // Only dates are compared, so a start at 09:00 today still passes when checked at
            // 15:00 the same day, but any time yesterday fails.
            if (startDate.Value.Date < DateTime.Now.Date)
            {
                errorCode = ErrorCode._141001;
                return false;
            }

            errorCode = ErrorCode._10000;
            return true;
        }

        /// <summary>
        /// Runs only when both dates are present; if either is missing it passes. Full date and
        /// time values are compared, and an end equal to the start passes.
        /// </summary>
        public static bool ValidateCampaignEndDate(DateTime? endDate, DateTime? startDate, out ErrorCode errorCode)
        {
            if (endDate.HasValue && startDate.HasValue)
            {
                if (endDate.Value < startDate.Value)
                {
                    errorCode = ErrorCode._141002;
                    return false;

                }
            }

            errorCode = ErrorCode._10000;
            return true;
        }
        #endregion

        #region AdGroup

        /// <summary>
        /// A key of 0 counts as no owning campaign; any other value, negative included, passes.
        /// </summary>
        public static bool ValidateAdGroupBelongedCampaignKey(int belongedCampaignKey, out ErrorCode errorCode)
        {
            if (belongedCampaignKey == 0)
            {
                errorCode = ErrorCode._150000;
                return false;
            }

            errorCode = ErrorCode._10000;
            return true;
        }

        /// <summary>
        /// Same shape as the campaign name check, with _40201 for empty and _40402 for too many
        /// GB2312 bytes.
        /// </summary>
        public static bool ValidateAdGroupName(string adGroupName, out ErrorCode errorCode)
        {
            if (string.IsNullOrEmpty(adGroupName))
            {
                errorCode = ErrorCode._40201;
                return false;
            }

            int byteCount = GB2312Encoding.GetByteCount(adGroupName);
            if (byteCount > EntityLimitation.AdGroupNameMaxLength)
            {
                errorCode = ErrorCode._40402;
                return false;
            }

            errorCode = ErrorCode._10000;
            return true;
        }

        public static bool ValidateAdGroupStatus(AdGroupStatus adGroupStatus, out ErrorCode errorCode)
        {
            errorCode = ErrorCode._10000;
            return true;
        }

        /// <summary>
        /// Both bounds are inclusive, so a price exactly at the minimum or maximum passes.
        /// </summary>
        public static bool ValidateAdGroupPrice(decimal price, out ErrorCode errorCode)
        {
            if (price < EntityLimitation.AdGroupMinPrice ||
                price > EntityLimitation.AdGroupMaxPrice)
            {
                errorCode = ErrorCode._140011;
                return false;
            }

            errorCode = ErrorCode._10000;
            return true;
        }

        /// <summary>
        /// Null passes. An existing List is reused; other sequences are copied once, so the count
        /// and length checks do not enumerate the source twice.
        /// </summary>
        public static bool ValidateAdGroupNegativeKeywords(IEnumerable<string> negativeKeywords, out ErrorCode errorCode)
        {
            if (negativeKeywords == null)
            {
                errorCode = ErrorCode._10000;
                return true;
            }

            List<string> negativeKeywordsList = negativeKeywords as List<string> ?? negativeKeywords.ToList();
            int count = negativeKeywordsList.Count();
            // The count is checked before any element length, so a list that is both too long and
            // has an over-long word reports _40405.
            if (count > EntityLimitation.AdGroupNegativeKeywordsMaxCount)
            {
                errorCode = ErrorCode._40405;
                return false;
            }

            // Length counts UTF-16 chars, not GB2312 bytes, so a five-character Chinese word
            // counts 5 here, unlike the name checks.
            bool isOver = negativeKeywordsList.Any(p => p.Length > EntityLimitation.AdGroupNegativeKeywordsMaxLength);
            if (isOver)
            {
                errorCode = ErrorCode._40403;
                return false;
            }

            errorCode = ErrorCode._10000;
            return true;
        }

        /// <summary>
        /// Same steps and error codes as the negative keyword check, but with the limits for exact
        /// negative keywords.
        /// </summary>
        public static bool ValidateAdGroupExactNegativeKeywords(IEnumerable<string> negativeKeywords, out ErrorCode errorCode)
        {
            if (negativeKeywords == null)
            {
                errorCode = ErrorCode._10000;
                return true;
            }

            List<string> negativeKeywordsList = negativeKeywords as List<string> ?? negativeKeywords.ToList();
            int count = negativeKeywordsList.Count();
            if (count > EntityLimitation.AdGroupExactNegativeKeywordsMaxCount)
            {
                errorCode = ErrorCode._40405;
                return false;
            }

            bool isOver = negativeKeywordsList.Any(p => p.Length > EntityLimitation.AdGroupExactNagativeKeywordsMaxLength);
            if (isOver)
            {
                errorCode = ErrorCode._40403;
                return false;
            }

            errorCode = ErrorCode._10000;
            return true;
        }
        #endregion

        #region Keyword
        public static bool ValidateKeywordBelongedCampaignKey(int belongedCampaignKey, out ErrorCode errorCode)
        {
            if (belongedCampaignKey == 0)
            {
                errorCode = ErrorCode._150000;
                return false;
            }

            errorCode = ErrorCode._10000;
            return true;
        }

        public static bool ValidateKeywordBelongedAdGroupKey(int belongedAdGroupKey, out ErrorCode errorCode)
        {
            if (belongedAdGroupKey == 0)
            {
                errorCode = ErrorCode._150001;
                return false;
            }

            errorCode = ErrorCode._10000;
            return true;
        }

        /// <summary>
        /// Checks run empty, then byte length, then forbidden characters, so an over-long keyword
        /// with a forbidden character reports _60406.
        /// </summary>
        public static bool ValidateKeyword(string keyword, out ErrorCode errorCode)
        {
            if (string.IsNullOrEmpty(keyword))
            {
                errorCode = ErrorCode._60201;
                return false;
            }

            int byteCount = GB2312Encoding.GetByteCount(keyword);
            if (byteCount > EntityLimitation.KeywordMaxLength)
            {
                errorCode = ErrorCode._60406;
                return false;
            }

            if (keyword.IndexOfAny(EntityLimitation.InvalidKeywordChars) != -1)
            {
                errorCode = ErrorCode._60606;
                return false;
            }

            errorCode = ErrorCode._10000;
            return true;
        }

        public static bool ValidateKeywordStatus(KeywordStatus keywordStatus, out ErrorCode errorCode)
        {
            errorCode = ErrorCode._10000;
            return true;
        }

        /// <summary>
        /// Null passes, and 0 passes through the final price != 0 term even when it is below the
        /// minimum; any other value must lie within the inclusive range or it fails with _60502.
        /// </summary>
        public static bool ValidateKeywordPrice(decimal? price, out ErrorCode errorCode)
        {
            if (price != null &&
                (price.Value < EntityLimitation.KeywordMinPrice ||
                 price.Value > EntityLimitation.KeywordMaxPrice) &&
                price != 0)
            {
                errorCode = ErrorCode._60502;
                return false;
            }

            errorCode = ErrorCode._10000;
            return true;
        }

        public static bool ValidateKeywordMatchType(KeywordMatchType matchType, out ErrorCode errorCode)
        {
            errorCode = ErrorCode._10000;
            return true;
        }

        /// <summary>
        /// The URL is optional: null or empty passes. It must be a valid URL string and pass the
        /// byte check, and then fit the maximum length.
        /// </summary>
        public static bool ValidateKeywordDestinationUrl(string destinationUrl, out ErrorCode errorCode, out bool isPrefixError)
        {
            isPrefixError = false;
            if (string.IsNullOrEmpty(destinationUrl))
            {
                errorCode = ErrorCode._10000;
                return true;
            }

            if (!UrlUtility.IsValidUrlString(destinationUrl))
            {
                errorCode = ErrorCode._60604;
                return false;
            }
            int byteCount = GB2312Encoding.GetByteCount(destinationUrl);
            // Equal byte and char counts rule out characters that GB2312 stores in two bytes, such
            // as Chinese characters; since the counts match, the later length check is also a char
            // count.
            if (byteCount != destinationUrl.Length)
            {
                errorCode = ErrorCode._60604;
                return false;
            }
            // A missing prefix only sets isPrefixError and checking goes on, so a URL with a wrong
            // prefix and a valid length returns true with the flag set.
            if (!EntityLimitation.KeywordDestinationUrlPrefixs.Any(p => destinationUrl.StartsWith(p)))
            {
                isPrefixError = true;
            }

            if (byteCount > EntityLimitation.KeywordDestinationUrlMaxLength)
            {
                errorCode = ErrorCode._60407;
                return false;
            }

            errorCode = ErrorCode._10000;
            return true;
        }
        #endregion

        #region Ad
        public static bool ValidateAdBelongedCampaignKey(int belongedCampaignKey, out ErrorCode errorCode)
        {
            if (belongedCampaignKey == 0)
            {
                errorCode = ErrorCode._150000;
                return false;
            }

            errorCode = ErrorCode._10000;
            return true;
        }

        public static bool ValidateAdBelongedAdGroupKey(int belongedAdGroupKey, out ErrorCode errorCode)
        {
            if (belongedAdGroupKey == 0)
            {
                errorCode = ErrorCode._150001;
                return false;
            }

            errorCode = ErrorCode._10000;
            return true;
        }

        /// <summary>
        /// Wildcards are removed first, so a title made only of wildcards fails as empty and
        /// wildcard text does not count toward the GB2312 byte range.
        /// </summary>
        public static bool ValidateAdTitle(string title, out ErrorCode errorCode)
        {
            var titleString = title;
            if (titleString != null)
            {
                var wildCards = EntityLimitation.AdWildCards;
                foreach (var wildCard in wildCards)
                {
                    titleString = titleString.Replace(wildCard, string.Empty);
                }
            }

            if (string.IsNullOrEmpty(titleString))
            {
                errorCode = ErrorCode._50202;
                return false;
            }

            int byteCount = GB2312Encoding.GetByteCount(titleString);
            if (byteCount < EntityLimitation.AdTitleMinLength ||
                byteCount > EntityLimitation.AdTitleMaxLength)
            {
                errorCode = ErrorCode._50403;
                return false;
            }

            // This character check runs on the original title with its wildcards, unlike the
            // description checks. A null title never reaches it because the empty check returns
            // first.
            if (title.IndexOfAny(EntityLimitation.InvalidAdTitleChars) != -1)
            {
                errorCode = ErrorCode._50606;
                return false;
            }

            errorCode = ErrorCode._10000;
            return true;
        }

        public static bool ValidateAdStatus(AdStatus adStatus, out ErrorCode errorCode)
        {
            errorCode = ErrorCode._10000;
            return true;
        }

        /// <summary>
        /// Required: null, empty or wildcard-only text fails with _50203. Length is measured after
        /// wildcards are stripped and must fall in an inclusive byte range.
        /// </summary>
        public static bool ValidateAdDescription1(string description1, out ErrorCode errorCode)
        {
            var description1String = description1;
            if (description1String != null)
            {
                var wildCards = EntityLimitation.AdWildCards;
                foreach (var wildCard in wildCards)
                {
                    description1String = description1String.Replace(wildCard, string.Empty);
                }
            }

            if (string.IsNullOrEmpty(description1String))
            {
                errorCode = ErrorCode._50203;
                return false;
            }

            int byteCount = GB2312Encoding.GetByteCount(description1String);
            if (byteCount < EntityLimitation.AdDescriptionOneMinLength || 
                byteCount > EntityLimitation.AdDescriptionOneMaxLength)
            {
                errorCode = ErrorCode._50402;
                return false;
            }

            if (description1String.IndexOfAny(EntityLimitation.InvalidAdDescriptionChars) != -1)
            {
                errorCode = ErrorCode._50606;
                return false;
            }

            errorCode = ErrorCode._10000;
            return true;
        }

        /// <summary>
        /// Optional, unlike description 1: text that is empty after stripping wildcards passes. A
        /// length error uses the same _50402 as description 1.
        /// </summary>
        public static bool ValidateAdDescription2(string description2, out ErrorCode errorCode)
        {
            var description2String = description2;
            if (description2String != null)
            {
                var wildCards = EntityLimitation.AdWildCards;
                foreach (var wildCard in wildCards)
                {
                    description2String = description2String.Replace(wildCard, string.Empty);
                }
            }

            if (string.IsNullOrEmpty(description2String))
            {
                errorCode = ErrorCode._10000;
                return true;
            }

            int byteCount = GB2312Encoding.GetByteCount(description2String);
            if (byteCount < EntityLimitation.AdDescriptionTwoMinLength || 
                byteCount > EntityLimitation.AdDescriptionTwoMaxLength)
            {
                errorCode = ErrorCode._50402;
                return false;
            }

            if (description2String.IndexOfAny(EntityLimitation.InvalidAdDescriptionChars) != -1)
            {
                errorCode = ErrorCode._50606;
                return false;
            }

            errorCode = ErrorCode._10000;
            return true;
        }

        /// <summary>
        /// Required, unlike the keyword URL: empty fails with _50204, and invalid or two-byte
        /// content fails with _50605. The prefix is matched against AdDescriptionUrlPrefixs and
        /// only sets isPrefixError.
        /// </summary>
        public static bool ValidateAdDestinationUrl(string destinationUrl, out ErrorCode errorCode, out bool isPrefixError)
        {
            isPrefixError = false;
            if (string.IsNullOrEmpty(destinationUrl))
            {
                errorCode = ErrorCode._50204;
                return false;
            }
            if (!UrlUtility.IsValidUrlString(destinationUrl))
            {
                errorCode = ErrorCode._50605;
                return false;
            }

            int byteCount = GB2312Encoding.GetByteCount(destinationUrl);
            if (byteCount != destinationUrl.Length)
            {
                errorCode = ErrorCode._50605;
                return false;
            }

            if (!EntityLimitation.AdDescriptionUrlPrefixs.Any(p => destinationUrl.StartsWith(p)))
            {
                isPrefixError = true;
            }

            if (byteCount > EntityLimitation.AdDestinationUrlMaxLength)
            {
                errorCode = ErrorCode._50404;
                return false;
            }

            errorCode = ErrorCode._10000;
            return true;
        }

        /// <summary>
        /// Required. Empty, invalid and two-byte content all give _50604; only an over-long URL
        /// gets its own code, _50405, and a prefix mismatch only sets the flag.
        /// </summary>
        public static bool ValidateAdDisplayUrl(string displayUrl, out ErrorCode errorCode, out bool isPrefixError)
        {
            isPrefixError = false;
            if (string.IsNullOrEmpty(displayUrl))
            {
                errorCode = ErrorCode._50604;
                return false;
            }

            if (!UrlUtility.IsValidUrlString(displayUrl))
            {
                errorCode = ErrorCode._50604;
                return false;
            }

            int byteCount = GB2312Encoding.GetByteCount(displayUrl);
            if (byteCount != displayUrl.Length)
            {
                errorCode = ErrorCode._50604;
                return false;
            }

            if (!EntityLimitation.AdDisplayUrlPrefixs.Any(p => displayUrl.StartsWith(p)))
            {
                isPrefixError = true;
            }

            if (byteCount > EntityLimitation.AdDisplayUrlMaxLength)
            {
                errorCode = ErrorCode._50405;
                return false;
            }

            errorCode = ErrorCode._10000;
            return true;
        }
        #endregion
    }
}
