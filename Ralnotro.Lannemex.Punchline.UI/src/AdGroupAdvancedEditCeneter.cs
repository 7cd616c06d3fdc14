/*
 * Routes a bulk edit to one of four AdGroup fields and applies it to every AdGroup in a set of
 * entities. AdvancedEdit selects the per-field method by exact FieldName match. Each method skips
 * entities that are not AdGroup and switches on AdvancedEditType to choose the
 * AdvancedEditProvider call, then writes the result back onto the same entity. Name accepts
 * replace and append, and Price accepts only the numeric edit. Each keyword list accepts either a
 * plain text replace or its own structured negative-keyword edit.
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
    public static class AdGroupAdvancedEditCeneter
    {
        /// <summary>
        /// The string comparison is exact and case-sensitive. Any other name, including an Ad or
        /// Keyword field name, only writes a debug message and edits nothing.
        /// </summary>
        public static void AdvancedEdit(IEnumerable<EntityBase> entities, FieldInfo fieldInfo, AdvancedEditViewModel advancedEditViewModel)
        {
            if (fieldInfo.FieldName == "AdGroup.Name")
            {
                AdvancedEditName(entities, advancedEditViewModel);
            }
            else if (fieldInfo.FieldName == "AdGroup.Price")
            {
                AdvancedEditPrice(entities, advancedEditViewModel);
            }
            else if (fieldInfo.FieldName == "AdGroup.NegativeKeywords")
            {
                AdvancedEditNegativeKeywords(entities, advancedEditViewModel);
            }
            else if (fieldInfo.FieldName == "AdGroup.ExactNegativeKeywords")
            {
                AdvancedEditExactNegativeKeywords(entities, advancedEditViewModel);
            }
            else
            {
                Debug.WriteLine("未处理的情况!");
            }
        }

        /// <summary>
        /// A null collection returns at once, and entities that are not AdGroup are skipped.
        /// AppendText and ReplaceText are the only edit types that change Name.
        /// </summary>
        public static void AdvancedEditName(IEnumerable<EntityBase> entities, AdvancedEditViewModel advancedEditViewModel)
        {
            if (entities == null)
            {
                return;
            }

            foreach (var adGroup in entities)
            {
                var advancedAdGroup = adGroup as AdGroup;

                if (advancedAdGroup != null)
                {
                    switch (advancedEditViewModel.AdvancedEditType)
                    {
                        case AdvancedEditType.ReplaceText:
                            advancedAdGroup.Name = AdvancedEditProvider.ReplaceText(advancedAdGroup.Name, advancedEditViewModel as ReplaceEditViewModel);
                            break;
                        case AdvancedEditType.AppendText:
                            advancedAdGroup.Name = AdvancedEditProvider.AppendText(advancedAdGroup.Name, advancedEditViewModel as AppendEditViewModel);
                            break;
                        default:
                            Debug.WriteLine("未处理的情况!");
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Price accepts only NumericAdvancedEdit. Unlike the keyword price edit, a null or zero
        /// group price goes to the provider as it is, with no fallback value.
        /// </summary>
        public static void AdvancedEditPrice(IEnumerable<EntityBase> entities,
                                                 AdvancedEditViewModel advancedEditViewModel)
        {
            if (entities == null)
            {
                return;
            }

            foreach (var adGroup in entities)
            {
                var advancedAdGroup = adGroup as AdGroup;
                if (advancedAdGroup != null)
                {
                    switch (advancedEditViewModel.AdvancedEditType)
                    {
                        case AdvancedEditType.NumericAdvancedEdit:
                            // The provider receives the current price and the view model cast to
                            // NumericAdvancedEditViewModel. Its result becomes the group's new
                            // price.
                            advancedAdGroup.Price = AdvancedEditProvider.AdvancedEditNumeric(advancedAdGroup.Price,
                                                                                          advancedEditViewModel as NumericAdvancedEditViewModel);
                            break;
                        default:
                            Debug.WriteLine("未处理的情况!");
                            break;
                    }
                }
            }
        }


        /// <summary>
        /// The two accepted edit kinds touch different properties. ReplaceText rewrites the
        /// NegativeKeywords text, while the structured edit reads and writes NegativeKeywordsInfo.
        /// AppendText is not accepted here and only writes a debug message.
        /// </summary>
        public static void AdvancedEditNegativeKeywords(IEnumerable<EntityBase> entities, AdvancedEditViewModel advancedEditViewModel)
        {
            if (entities == null)
            {
                return;
            }

            foreach (var adGroup in entities)
            {
                var advancedAdGroup = adGroup as AdGroup;
                              
                if (advancedAdGroup != null)
                {
                    switch (advancedEditViewModel.AdvancedEditType)
                    {
                        case AdvancedEditType.ReplaceText:
                            advancedAdGroup.NegativeKeywords = AdvancedEditProvider.ReplaceText(advancedAdGroup.NegativeKeywords,
                                                                                      advancedEditViewModel as ReplaceEditViewModel);
                            break;
                        case AdvancedEditType.AdGroupNegativeKeywordsAdvancedEdit:
                            // Of the view models shown, only
                            // AdGroupNegativeKeywordsAdvancedEditViewModel reports this edit type.
                            // It derives from NegativeKeywordsAdvancedEditViewModel, so the cast
                            // below returns it rather than null.
                            advancedAdGroup.NegativeKeywordsInfo = AdvancedEditProvider.AdvancedEditNegativeKeyword(advancedAdGroup.NegativeKeywordsInfo,
                                                                                              advancedEditViewModel as NegativeKeywordsAdvancedEditViewModel); 
                            break;
                        default:
                            Debug.WriteLine("未处理的情况!");
                            break;
                    }
                }
            }
        }


        /// <summary>
        /// Parallels AdvancedEditNegativeKeywords for the exact list. The structured case matches
        /// only AdGroupExactNegativeKeywordsAdvancedEdit, so a view model for the ordinary list
        /// falls to the default branch here and leaves ExactNegativeKeywordsInfo unchanged.
        /// </summary>
        public static void AdvancedEditExactNegativeKeywords(IEnumerable<EntityBase> entities, AdvancedEditViewModel advancedEditViewModel)
        {
            if (entities == null)
            {
                return;
            }

            foreach (var adGroup in entities)
            {
                var advancedAdGroup = adGroup as AdGroup;

                if (advancedAdGroup != null)
                {
                    switch (advancedEditViewModel.AdvancedEditType)
                    {
                        case AdvancedEditType.ReplaceText:
                            advancedAdGroup.ExactNegativeKeywords = AdvancedEditProvider.ReplaceText(advancedAdGroup.ExactNegativeKeywords,
                                                                                      advancedEditViewModel as ReplaceEditViewModel);
                            break;
                        case AdvancedEditType.AdGroupExactNegativeKeywordsAdvancedEdit:
                            // Uses the same provider method as the ordinary list; only the
                            // property that is read and written differs.
                            advancedAdGroup.ExactNegativeKeywordsInfo = AdvancedEditProvider.AdvancedEditNegativeKeyword(advancedAdGroup.ExactNegativeKeywordsInfo,
                                                                                              advancedEditViewModel as NegativeKeywordsAdvancedEditViewModel);
                            break;
                        default:
                            Debug.WriteLine("未处理的情况!");
                            break;
                    }
                }
            }
        }
    }
}
