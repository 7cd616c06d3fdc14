/*
 * Holds fixed validation limits for accounts, campaigns, ad groups, keywords and ads: length
 * ranges, bid and budget floors, per-parent counts and accepted URL prefixes. The
 * forbidden-character sets for keywords, ad titles and ad descriptions come from the InvalidChars
 * resources. They are turned into char arrays lazily on first read and then reused.
 */
using System;
using Ralnotro.Lannemex.Punchline.Entities.Resources;

namespace Ralnotro.Lannemex.Punchline.Entities
{
    public static class EntityLimitation
    {
        #region ACCOUNT

        public static readonly decimal AccountMinBudget = 10;//最低 价格

        public static readonly decimal AccountBudgetGranularity = 10;//精度

        public static readonly int AccountExcludeIPsMaxCount = 10;//IP最大个数
        #endregion

        #region CAMPIAGN

        /// <summary>
        /// A minimum of 0 means a zero-length name is within range, and the upper bound is 40
        /// characters.
        /// </summary>
        public static readonly int CampaignNameMinLength = 0;

        public static readonly int CampaignNameMaxLength = 40;

        public static readonly decimal CampaignMinBudget = 10;//最低 价格

        public static readonly int CampaignMaxCountOfOneAccount = 100;//单账户下推广活动最多允许的个数

        #endregion


        #region AdGroup
        public static readonly int AdGroupNameMinLength = 0;

        public static readonly int AdGroupNameMaxLength = 40;

        /// <summary>
        /// Ad-group and keyword bids share the same range, 0.3 to 999.99, and the M suffix keeps
        /// these values exact decimals rather than binary floating-point numbers.
        /// </summary>
        public static readonly decimal AdGroupMinPrice = 0.3M;//单次点击出价最低 价格

        public static readonly decimal AdGroupMaxPrice = 999.99M;//单次点击出价最高 价格

        public static readonly int AdGroupNegativeKeywordsMaxCount = 100;//广泛否定关键词个数

        public static readonly int AdGroupNegativeKeywordsMaxLength = 40;//广泛否定关键词最大长度

        public static readonly int AdGroupExactNegativeKeywordsMaxCount = 100;//精确否定关键词个数

        public static readonly int AdGroupExactNagativeKeywordsMaxLength = 40;//精确否定关键词最大长度

        public static readonly int AdGroupMaxCountOfOneCampaign = 1000;//单推广活动下推广单元最多允许的个数
        #endregion

        #region Keyword
        public static readonly int KeywordMinLength = 0;

        public static readonly int KeywordMaxLength = 40;

        public static readonly decimal KeywordMinPrice = 0.3M;//单次点击出价最低 价格

        public static readonly decimal KeywordMaxPrice = 999.99M;//单次点击出价最高 价格

        /// <summary>
        /// This cap of 1017 equals AdDestinationUrlMaxLength, so keyword and ad destination URLs
        /// have the same length limit.
        /// </summary>
        public static readonly int KeywordDestinationUrlMaxLength = 1017;//关键词目标URL最大长度

        public static readonly int KeywordMaxCountOfOneAdGroup = 5000;//单推广单元下关键词最多允许的个数

        #endregion


        #region AD

        public static readonly int AdTitleMinLength = 0;

        public static readonly int AdTitleMaxLength = 50;

        public static readonly int AdOnRightMaxLength = 40;

        public static readonly int AdDescriptionOneMinLength = 0;

        public static readonly int AdDescriptionOneMaxLength = 80;

        public static readonly int AdDescriptionTwoMinLength = 0;

        public static readonly int AdDescriptionTwoMaxLength = 80;

        public static readonly int AdDestinationUrlMaxLength = 1017;//创意目标URL最大长度

        public static readonly int AdDisplayUrlMaxLength = 36;//创意显示URL最大长度

        /// <summary>
        /// Unlike the other limits this field is not readonly, so any code can change the
        /// per-ad-group ad count at run time, and the new value applies to every later reader.
        /// </summary>
        public static int AdMaxCountOfOneAdGroup = 50;//单推广单元下推广最多允许的个数

        /// <summary>
        /// readonly only fixes the array reference, so the elements of this and the following
        /// prefix arrays can still be replaced by any caller.
        /// </summary>
        public static readonly String[] AdWildCards = new string[] { "{", "}", "^"};

        /// <summary>
        /// The same two schemes, in the same order, are accepted for ad description, display and
        /// keyword destination URLs, and each is held in its own array.
        /// </summary>
        public static readonly string[] AdDescriptionUrlPrefixs = new string[] { "http://", "https://" };

        public static readonly string[] AdDisplayUrlPrefixs = new string[] { "http://", "https://" };

        public static readonly string[] KeywordDestinationUrlPrefixs = new string[] { "http://", "https://" };

        #endregion



        #region KeywordValidator
        /// <summary>
        /// The thirteen keyword groups are joined in order into one string, so a character in any
        /// group counts as invalid; a character present in several groups appears more than once in
        /// the array.
        /// </summary>
        private static readonly string InvalidKeywordCharsString =
                Ralnotro.Lannemex.Punchline.Entities.Resources.InvalidChars.Keyword_InvalidChars_Group1
                    + Ralnotro.Lannemex.Punchline.Entities.Resources.InvalidChars.Keyword_InvalidChars_Group2
                    + Ralnotro.Lannemex.Punchline.Entities.Resources.InvalidChars.Keyword_InvalidChars_Group3
                    + Ralnotro.Lannemex.Punchline.Entities.Resources.InvalidChars.Keyword_InvalidChars_Group4
                    + Ralnotro.Lannemex.Punchline.Entities.Resources.InvalidChars.Keyword_InvalidChars_Group5
                    + Ralnotro.Lannemex.Punchline.Entities.Resources.InvalidChars.Keyword_InvalidChars_Group6
                    + Ralnotro.Lannemex.Punchline.Entities.Resources.InvalidChars.Keyword_InvalidChars_Group7
                    + Ralnotro.Lannemex.Punchline.Entities.Resources.InvalidChars.Keyword_InvalidChars_Group8
                    + Ralnotro.Lannemex.Punchline.Entities.Resources.InvalidChars.Keyword_InvalidChars_Group9
                    + Ralnotro.Lannemex.Punchline.Entities.Resources.InvalidChars.Keyword_InvalidChars_Group10
                    + Ralnotro.Lannemex.Punchline.Entities.Resources.InvalidChars.Keyword_InvalidChars_Group11
                    + Ralnotro.Lannemex.Punchline.Entities.Resources.InvalidChars.Keyword_InvalidChars_Group12
                    + Ralnotro.Lannemex.Punchline.Entities.Resources.InvalidChars.Keyword_InvalidChars_Group13;
        private static char[] _invalidKeywordChars = null;

        public static char[] InvalidKeywordChars
        {
            get
            {
                // The array is built on first access and cached, so later reads return the same
                // instance; changing its elements changes the set for every later caller.
                if (_invalidKeywordChars == null)
                {
                    _invalidKeywordChars = InvalidKeywordCharsString.ToCharArray();
                }
                return _invalidKeywordChars;
            }
        }
        #endregion


        #region AdValidator
        /// <summary>
        /// Unlike the keyword set, the ad title set comes from a single resource string.
        /// </summary>
        private static readonly string InvalidAdTitleCharsString =
                Ralnotro.Lannemex.Punchline.Entities.Resources.InvalidChars.Ad_Title_InvalidChars;
        private static char[] _invalidAdTitleChars = null;

        public static char[] InvalidAdTitleChars
        {
            get
            {
                if (_invalidAdTitleChars == null)
                {
                    // Uses the same lazy pattern as the keyword set: the array is created once and
                    // then shared.
                    _invalidAdTitleChars = InvalidAdTitleCharsString.ToCharArray();
                }
                return _invalidAdTitleChars;
            }
        }

        /// <summary>
        /// Ad descriptions use their own resource string, so the title and description sets can
        /// differ.
        /// </summary>
        private static readonly string InvalidAdDescriptionCharsString =
                Ralnotro.Lannemex.Punchline.Entities.Resources.InvalidChars.Ad_Description_InvalidChars;
        private static char[] _invalidAdDescriptionChars = null;

        public static char[] InvalidAdDescriptionChars
        {
            get
            {
                if (_invalidAdDescriptionChars == null)
                {
                    // Each character of the resource string becomes one array element, kept in
                    // resource order.
                    _invalidAdDescriptionChars = InvalidAdDescriptionCharsString.ToCharArray();
                }
                return _invalidAdDescriptionChars;
            }
        }
        #endregion

    }
}
