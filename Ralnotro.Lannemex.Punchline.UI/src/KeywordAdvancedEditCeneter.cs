/*
 * Applies a bulk edit to the price or the destination URL of every Keyword in a set of entities,
 * choosing the field by exact FieldName match. Each per-field method skips entities that are not
 * Keyword and switches on the view model's AdvancedEditType. It then writes the
 * AdvancedEditProvider result back onto the keyword. A price edit starts from the ad group's price
 * when the keyword has no price of its own.
 */
using System.Collections.Generic;
using Ralnotro.Lannemex.Punchline.Entities;
using Ralnotro.Lannemex.Punchline.EntityQuery;
using Ralnotro.Lannemex.Punchline.Metadata;
using Ralnotro.Lannemex.Punchline.UICommon;
using Ralnotro.Lannemex.Punchline.UIControls;
using System.Diagnostics;

namespace Ralnotro.Lannemex.Punchline.UI
{
    public static class KeywordAdvancedEditCeneter
    {
        /// <summary>
        /// Any name other than these two only writes a debug message. fieldInfo must be non-null.
        /// </summary>
        public static void AdvancedEdit(IEnumerable<EntityBase> entities, FieldInfo fieldInfo, AdvancedEditViewModel advancedEditViewModel)
        {
            if (fieldInfo.FieldName == "Keyword.Price")
            {
                AdvancedEditPrice(entities, advancedEditViewModel);
            }
            else if (fieldInfo.FieldName == "Keyword.DestinationUrl")
            {
                AdvancedEditDestinationUrl(entities, advancedEditViewModel);
            }
            else
            {
                Debug.WriteLine("未处理的情况!");
            }
        }

        public static void AdvancedEditPrice(IEnumerable<EntityBase> entities, AdvancedEditViewModel advancedEditViewModel)
        {
            if (entities == null)
            {
                return;
            }

            foreach (var keyword in entities)
            {
                var advancedKeyword = keyword as Keyword;
                if (advancedKeyword != null)
                {
                    switch (advancedEditViewModel.AdvancedEditType)
                    {
                        case AdvancedEditType.NumericAdvancedEdit:
                            decimal? value = advancedKeyword.Price;
                            // A keyword whose price is null or 0 is treated as using its ad
                            // group's price, and the edit is computed from that price. For
                            // example, a keyword price of 0 with AdGroup.Price 1.50 sends 1.50 to
                            // the provider. When AdGroup is null, the null or 0 itself is passed
                            // on.
                            if (advancedKeyword.Price == null || advancedKeyword.Price == 0)
                            {
                                if (advancedKeyword.AdGroup != null)
                                {
                                    value = advancedKeyword.AdGroup.Price;
                                }
                            }

                            // The result is written to the keyword, not to the ad group, so after
                            // this call the keyword carries its own price.
                            advancedKeyword.Price = AdvancedEditProvider.AdvancedEditNumeric(value, advancedEditViewModel as NumericAdvancedEditViewModel);
                            break;
                        default:
                            Debug.WriteLine("未处理的类型!");
                            break;
                    }
                }
            }
        }


        /// <summary>
        /// Accepts replace, append and the URL edit, the same set as the Ad destination URL. Any
        /// other edit type only writes a debug message and leaves the URL unchanged.
        /// </summary>
        public static void AdvancedEditDestinationUrl(IEnumerable<EntityBase> entities, AdvancedEditViewModel advancedEditViewModel)
        {
            if (entities == null)
            {
                return;
            }

            foreach (var keyword in entities)
            {
                var advancedKeyword = keyword as Keyword;

                if (advancedKeyword != null)
                {
                    switch (advancedEditViewModel.AdvancedEditType)
                    {
                        case AdvancedEditType.ReplaceText:
                            advancedKeyword.DestinationUrl = AdvancedEditProvider.ReplaceText(advancedKeyword.DestinationUrl,
                                                                                      advancedEditViewModel as ReplaceEditViewModel);
                            break;
                        case AdvancedEditType.AppendText:
                            advancedKeyword.DestinationUrl = AdvancedEditProvider.AppendText(advancedKeyword.DestinationUrl,
                                                                                      advancedEditViewModel as AppendEditViewModel);
                            break;
                        case AdvancedEditType.UrlAdvancedEdit:
                            advancedKeyword.DestinationUrl = AdvancedEditProvider.AdvancedEditUrl(advancedKeyword.DestinationUrl,
                                                                                          advancedEditViewModel as UrlAdvancedEditViewModel);
                            break;
                        default:
                            Debug.WriteLine("未处理的类型!");
                            break;
                    }
                }
            }
        }
    }
}
