/*
 * Extension methods that compute the new value of a field for each kind of advanced edit: text
 * replace and append, URL edits, numeric increase or decrease, and negative keyword lists. Each
 * one takes the current value and the settings from its view model and returns a new value without
 * touching any entity. Callers such as CampaignAdvancedEditCeneter assign the result back. When
 * several option flags are set, the first one tested in the code wins. Null inputs are mostly
 * returned unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Ralnotro.Lannemex.Punchline.Common;

namespace Ralnotro.Lannemex.Punchline.UI
{
    /// <summary>
    /// 高级编辑功能提供者类
    /// </summary>
    public static class AdvancedEditProvider
    {
        /// <summary>
        /// 替换(文本类型)
        /// </summary>
        /// <param name="originalText"></param>
        /// <param name="replaceEditViewModel"></param>
        /// <returns></returns>
        public static string ReplaceText(this string originalText, ReplaceEditViewModel replaceEditViewModel)
        {
            // A null text or a null search string returns the input as it is.
            if (originalText == null
               || replaceEditViewModel.OriginalText == null)
            {
                return originalText;
            }

            //“匹配全词(_W)”是在替换之前判断的，为了之后的Regex匹配
            string pattern = string.Empty;

            if (replaceEditViewModel.IsMatchWholeWord)
            {
                // The search text is escaped before it goes into the regex, so characters such as
                // '.' or '+' match literally; with whole-word on, "ab" matches in "x ab y" but not in
                // "xaby".
                pattern = string.Format("\\b{0}\\b",
                    Regex.Escape(replaceEditViewModel.OriginalText));
            }
            else
            {
                // Without whole-word matching, the escaped text matches anywhere, so 'ab' is
                // replaced inside 'xaby' as well.
                pattern = Regex.Escape(replaceEditViewModel.OriginalText);
            }

            RegexOptions regexOptions = RegexOptions.None;

            // Unless IsCaseSenstive is set, matching ignores case, so a search for 'ab' also hits
            // 'AB'.
            if (!replaceEditViewModel.IsCaseSenstive)
            {
                regexOptions = regexOptions | RegexOptions.IgnoreCase;
            }

            // Every match is replaced, not only the first, and a null replacement deletes the
            // matches; the replacement goes in as a regex replacement string, so '$' sequences in
            // it are read as substitutions.
            return System.Text.RegularExpressions.Regex.Replace(
                originalText,
                pattern,
                replaceEditViewModel.ReplacedText == null ? string.Empty : replaceEditViewModel.ReplacedText,
                regexOptions);
        }

        /// <summary>
        /// 追加(文本类型)
        /// </summary>
        /// <param name="originalText"></param>
        /// <param name="appendEditViewModel"></param>
        /// <returns></returns>
        public static string AppendText(this string originalText, AppendEditViewModel appendEditViewModel)
        {
            // IsPrefix is tested before IsSuffix, so with both set the text is prepended, and with
            // neither the original comes back unchanged. Example: 'abc' with 'x' gives 'xabc' as a
            // prefix and 'abcx' as a suffix. string.Format writes a null argument as empty, so a
            // null original yields just the appended text.
            if (appendEditViewModel.IsPrefix)
            {
                return string.Format(@"{0}{1}",
                    appendEditViewModel.AppendedText,
                    originalText);
            }
            else if (appendEditViewModel.IsSuffix)
            {
                return string.Format(@"{0}{1}",
                    originalText,
                    appendEditViewModel.AppendedText);
            }
            else
            {
                return originalText;
            }
        }

        /// <summary>
        /// 替换(URL类型)
        /// </summary>
        /// <param name="originalText"></param>
        /// <param name="urlAdvancedEditViewModel"></param>
        /// <returns></returns>
        public static string AdvancedEditUrl(this string originalText, UrlAdvancedEditViewModel urlAdvancedEditViewModel)
        {
            // Flags are tested in this order: set, append prefix, append suffix, delete parameter,
            // delete URL. The first one that is set decides. Setting the URL returns the target
            // value as it is, even when that value is null.
            if (urlAdvancedEditViewModel.IsSetUrl)
            {
                return urlAdvancedEditViewModel.SetUrlTargetValue;
            }
            else if (urlAdvancedEditViewModel.IsAppendPrefix)
            {
                if (urlAdvancedEditViewModel.AppendPrefixTargetValue == null)
                {
                    return originalText;
                }

                // The prefix and suffix cases reuse AppendText, each with exactly one side flag
                // set.
                return originalText.AppendText(new AppendEditViewModel()
                {
                    AppendedText = urlAdvancedEditViewModel.AppendPrefixTargetValue,
                    IsPrefix = true,
                    IsSuffix = false,
                });
            }
            else if (urlAdvancedEditViewModel.IsAppendSuffix)
            {
                if (urlAdvancedEditViewModel.AppendSuffixTargetValue == null)
                {
                    return originalText;
                }

                return originalText.AppendText(new AppendEditViewModel()
                {
                    AppendedText = urlAdvancedEditViewModel.AppendSuffixTargetValue,
                    IsSuffix = true,
                    IsPrefix = false,
                });
            }
            else if (urlAdvancedEditViewModel.IsDeleteQueryParameter)
            {
                if (originalText == null
                    || urlAdvancedEditViewModel.DeleteQueryParameterTargetValue == null)
                {
                    return originalText;
                }

                // The lookbehind lets a key match only right after '?' or '&', so 'id' does not
                // match inside 'userid=5'. The key text is inserted unescaped and so is read as a
                // regex: 'a|b' removes both keys. The value runs up to the next '&', and one
                // following '&' is consumed with it.
                string newUrl;
                //匹配Url中，parameter Key值，如果匹配到，则将对应的整个paramter: key=value都匹配到
                string pattern = @"(?<=[&?])(?<ParameterKey>("
                    + urlAdvancedEditViewModel.DeleteQueryParameterTargetValue
                    + "))=(?<ParameterValue>[^&]*)&?";
                // IgnoreCase lets a target of 'ID' remove 'id=1' as well.
                Regex regex = new Regex(pattern, RegexOptions.IgnoreCase);
                newUrl = regex.Replace(originalText, "");

                //如果最后一个字符为'&'，则去掉这个字符
                if (newUrl.Length > 0 && newUrl.Last() == '&')
                    return newUrl.Substring(0, newUrl.Length - 1);
                else
                    return newUrl;
            }
            else if (urlAdvancedEditViewModel.IsDeleteUrl)
            {
                // Deleting the URL yields an empty string, not null.
                return string.Empty;
            }
            else
            {
                System.Diagnostics.Debug.WriteLine("未处理的类型!");
                return originalText;
            }
        }

        /// <summary>
        /// 高级编辑(Nullable数值类型)
        /// </summary>
        /// <param name="originalNumeric">原始数值</param>
        /// <param name="numericAdvancedEditViewModel"></param>
        /// <returns>返回新的数值</returns>
        public static decimal? AdvancedEditNumeric(this decimal? originalNumeric, NumericAdvancedEditViewModel numericAdvancedEditViewModel)
        {
            // A null value stays null; only a present value is edited and rounded.
            if (!originalNumeric.HasValue)
            {
                return originalNumeric;
            }

            return originalNumeric.Value.AdvancedEditNumeric(numericAdvancedEditViewModel);
        }

        /// <summary>
        /// 高级编辑(数值类型)
        /// </summary>
        /// <param name="originalNumeric">原始数值</param>
        /// <param name="numericAdvancedEditViewModel"></param>
        /// <returns>返回新的数值</returns>
        public static decimal AdvancedEditNumeric(this decimal originalNumeric, NumericAdvancedEditViewModel numericAdvancedEditViewModel)
        {
            // Exactly one branch applies. IsIncrease is tested first, then IsIncreasePercentage,
            // IsDecrease and IsDecreasePercentage, so with several flags set the earliest one
            // wins.
            decimal newNumeric = originalNumeric;
            if (numericAdvancedEditViewModel.IsIncrease)
            {
                newNumeric += numericAdvancedEditViewModel.IncreaseValue;
                // The cap applies only when IsIncreaseLimited is set, and it only lowers a result
                // that is above IncreaseLimitation; e.g. 4.50 plus 1.00 with a 5.00 cap gives
                // 5.00.
                if (numericAdvancedEditViewModel.IsIncreaseLimited)
                {
                    if (newNumeric > numericAdvancedEditViewModel.IncreaseLimitation)
                    {
                        newNumeric = numericAdvancedEditViewModel.IncreaseLimitation;
                    }
                }
            }
            else
            {
                decimal increasePercentage;

                if (numericAdvancedEditViewModel.IsIncreasePercentage)
                {
                    // Percentages are whole numbers: 15 gives a factor of 1.15, so 2.00 becomes
                    // 2.30.
                    increasePercentage = (numericAdvancedEditViewModel.IncreasePercentageValue / 100) + 1;
                    newNumeric *= increasePercentage;
                    if (numericAdvancedEditViewModel.IsIncreaseLimited)
                    {
                        if (newNumeric > numericAdvancedEditViewModel.IncreaseLimitation)
                        {
                            newNumeric = numericAdvancedEditViewModel.IncreaseLimitation;
                        }
                    }
                }
                else if (numericAdvancedEditViewModel.IsDecrease)
                {
                    newNumeric -= numericAdvancedEditViewModel.DecreaseValue;
                    // A decrease is floored first at DecreaseLimitation when limited, then at
                    // zero, so even a negative limitation cannot give a negative result; e.g. 1.00
                    // minus 1.50 gives 0.
                    if (numericAdvancedEditViewModel.IsDecreaseLimited)
                    {
                        if (newNumeric < numericAdvancedEditViewModel.DecreaseLimitation)
                        {
                            newNumeric = numericAdvancedEditViewModel.DecreaseLimitation;
                        }
                    }

                    if (newNumeric < 0)
                    {
                        newNumeric = 0;
                    }
                }
                else if (numericAdvancedEditViewModel.IsDecreasePercentage)
                {
                    // The factor is 1 minus the percentage over 100: 20 gives 0.80, so 2.50
                    // becomes 2.00. A percentage above 100 gives a negative product, which the
                    // zero floor below catches.
                    increasePercentage = 1 - (numericAdvancedEditViewModel.DecreasePercentageValue / 100);
                    newNumeric *= increasePercentage;
                    if (numericAdvancedEditViewModel.IsDecreaseLimited)
                    {
                        if (newNumeric < numericAdvancedEditViewModel.DecreaseLimitation)
                        {
                            newNumeric = numericAdvancedEditViewModel.DecreaseLimitation;
                        }
                    }

                    if (newNumeric < 0)
                    {
                        newNumeric = 0;
                    }
                }
                else
                {
                    // With no flag set, the value passes through unchanged apart from the rounding
                    // below.
                    System.Diagnostics.Debug.WriteLine("未处理的类型!");
                }
            }

            // Math.Round on a decimal rounds half to even by default, so 1.005 becomes 1.00 and
            // 1.015 becomes 1.02.
            newNumeric = Math.Round(newNumeric, 2);
            return newNumeric;
        }

        /// <summary>
        /// 高级编辑(关键词否定列表类型)
        /// </summary>
        /// <param name="negativeKeywords">原始否定关键词列表</param>
        /// <param name="negativeKeywordsAdvancedEditViewModel"></param>
        /// <returns>返回新的字符串列表</returns>
        public static List<string> AdvancedEditNegativeKeyword(this List<string> negativeKeywords, NegativeKeywordsAdvancedEditViewModel negativeKeywordsAdvancedEditViewModel)
        {
            // Set, append and remove are tested in that order. The input list is never modified in
            // place, because each path that changes it builds a new list.
            if (negativeKeywordsAdvancedEditViewModel.IsSetNegativeKeyword)
            {
                // A null set text clears the list instead of keeping the old one.
                if (negativeKeywordsAdvancedEditViewModel.SetNegativeKeywords == null)
                {
                    return new List<string>();
                }
                List<string> setNegativeKeywords = negativeKeywordsAdvancedEditViewModel.SetNegativeKeywords.ToListByLine();
                return setNegativeKeywords;
            }
            else if (negativeKeywordsAdvancedEditViewModel.IsAppendNegativeKeyword)
            {
                if (negativeKeywordsAdvancedEditViewModel.AppendedNegativeKeywords == null)
                {
                    return negativeKeywords;
                }
                // A null current list counts as empty. Union keeps the existing keywords in order,
                // adds new ones after them and drops duplicates using case-sensitive ordinal
                // string equality; e.g. [a, b] united with [b, c] from ToListByLine gives [a, b,
                // c].
                negativeKeywords = negativeKeywords == null ? new List<string>() : negativeKeywords;
                List<string> appendedNegativeKeywords = negativeKeywordsAdvancedEditViewModel.AppendedNegativeKeywords.ToListByLine();
                negativeKeywords = negativeKeywords.Union(appendedNegativeKeywords).ToList();
                return negativeKeywords;
            }
            else if (negativeKeywordsAdvancedEditViewModel.IsRemoveNegativekeyword)
            {
                if (negativeKeywords == null
                    || negativeKeywordsAdvancedEditViewModel.RemovedNegativekeywords == null)
                {
                    return negativeKeywords;
                }
                List<string> removedNegativeKeywords = negativeKeywordsAdvancedEditViewModel.RemovedNegativekeywords.ToListByLine();
                // Except removes every keyword found in the removal list, and it also collapses
                // duplicates within the original list.
                negativeKeywords = negativeKeywords.Except(removedNegativeKeywords).ToList();
                return negativeKeywords;
            }
            else
            {
                System.Diagnostics.Debug.WriteLine("未处理的类型!");
                return negativeKeywords;
            }
        }
    }
}
