/*
 * Applies one bulk edit to one text field of every Ad in a set of entities. AdvancedEdit picks a
 * per-field method by matching FieldInfo.FieldName exactly. Each per-field method walks the
 * entities, skips any that are not an Ad, and switches on the view model's AdvancedEditType to
 * choose an AdvancedEditProvider call. The provider receives the field's current value and the
 * view model cast to the subtype that case expects. Its return value is written straight back to
 * the same property, so the entities are changed in place and nothing is returned.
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
    public static class AdAdvancedEditCeneter
    {
        /// <summary>
        /// The comparison is ordinal and case-sensitive, so "ad.title" falls through to the debug
        /// branch and leaves every entity untouched. fieldInfo must not be null, because FieldName
        /// is read before any other check.
        /// </summary>
        public static void AdvancedEdit(IEnumerable<EntityBase> entities, FieldInfo fieldInfo, AdvancedEditViewModel advancedEditViewModel)
        {
            if (fieldInfo.FieldName == "Ad.Title")
            {
                AdvancedEditTitle(entities, advancedEditViewModel);
            }
            else if (fieldInfo.FieldName == "Ad.Description1")
            {
                AdvancedEditDescription1(entities, advancedEditViewModel);
            }
            else if (fieldInfo.FieldName == "Ad.DestinationUrl")
            {
                AdvancedEditDestinationUrl(entities, advancedEditViewModel);
            }
            else if (fieldInfo.FieldName == "Ad.DisplayUrl")
            {
                AdvancedEditDisplayUrl(entities, advancedEditViewModel);
            }
            else
            {
                // An unknown field name is only reported through Debug.WriteLine, which writes
                // output only in builds with DEBUG defined. No exception reaches the caller.
                Debug.WriteLine("未处理的情况!");
            }
        }


        /// <summary>
        /// Title accepts only ReplaceText and AppendText. Any other edit type reaches the default
        /// branch once per Ad, and the titles stay as they were.
        /// </summary>
        public static void AdvancedEditTitle(IEnumerable<EntityBase> entities, AdvancedEditViewModel advancedEditViewModel)
        {
            // A null collection is a no-op. An empty one also changes nothing, because the loop
            // never runs.
            if (entities == null)
            {
                return;
            }

            foreach (var ad in entities)
            {
                // The collection may mix entity types. Only Ad instances are edited; the others
                // are passed over without notice.
                var advancedAd = ad as Entities.Ad;
                if (advancedAd != null)
                {
                    // The edit type is read again for each Ad. advancedEditViewModel must
                    // therefore be non-null whenever at least one Ad is present.
                    switch (advancedEditViewModel.AdvancedEditType)
                    {
                        case AdvancedEditType.ReplaceText:
                            // If the view model's runtime type is not ReplaceEditViewModel, the
                            // `as` cast yields null, and null is what the provider receives.
                            advancedAd.Title = AdvancedEditProvider.ReplaceText(advancedAd.Title, advancedEditViewModel as ReplaceEditViewModel);
                            break;
                        case AdvancedEditType.AppendText:
                            advancedAd.Title = AdvancedEditProvider.AppendText(advancedAd.Title, advancedEditViewModel as AppendEditViewModel);
                            break;
                        default:
                            Debug.WriteLine("未处理的类型!");
                            break;
                    }
                }
            }
        }

        public static void AdvancedEditDescription1(IEnumerable<EntityBase> entities, AdvancedEditViewModel advancedEditViewModel)
        {
            if (entities == null)
            {
                return;
            }

            foreach (var ad in entities)
            {
                var advancedAd = ad as Entities.Ad;
                if (advancedAd != null)
                {
                    switch (advancedEditViewModel.AdvancedEditType)
                    {
                        case AdvancedEditType.ReplaceText:
                            advancedAd.Description1 = AdvancedEditProvider.ReplaceText(advancedAd.Description1, advancedEditViewModel as ReplaceEditViewModel);
                            break;
                        case AdvancedEditType.AppendText:
                            advancedAd.Description1 = AdvancedEditProvider.AppendText(advancedAd.Description1, advancedEditViewModel as AppendEditViewModel);
                            break;
                        default:
                            Debug.WriteLine("未处理的类型!");
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// DestinationUrl accepts a third edit kind, UrlAdvancedEdit, as well as replace and
        /// append. The same view model is applied to every Ad in the set.
        /// </summary>
        public static void AdvancedEditDestinationUrl(IEnumerable<EntityBase> entities, AdvancedEditViewModel advancedEditViewModel)
        {
            if (entities == null)
            {
                return;
            }

            foreach (var ad in entities)
            {
                var advancedAd = ad as Entities.Ad;
                if (advancedAd != null)
                {
                    switch (advancedEditViewModel.AdvancedEditType)
                    {
                        case AdvancedEditType.ReplaceText:
                            advancedAd.DestinationUrl = AdvancedEditProvider.ReplaceText(advancedAd.DestinationUrl, advancedEditViewModel as ReplaceEditViewModel);
                            break;
                        case AdvancedEditType.AppendText:
                            advancedAd.DestinationUrl = AdvancedEditProvider.AppendText(advancedAd.DestinationUrl, advancedEditViewModel as AppendEditViewModel);
                            break;
                        case AdvancedEditType.UrlAdvancedEdit:
                            advancedAd.DestinationUrl = AdvancedEditProvider.AdvancedEditUrl(advancedAd.DestinationUrl, advancedEditViewModel as UrlAdvancedEditViewModel);
                            break;
                        default:
                            Debug.WriteLine("未处理的类型!");
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Mirrors AdvancedEditDestinationUrl for DisplayUrl, with the same three edit kinds. The
        /// two URLs are edited independently, so this method leaves DestinationUrl as it was.
        /// </summary>
        public static void AdvancedEditDisplayUrl(IEnumerable<EntityBase> entities, AdvancedEditViewModel advancedEditViewModel)
        {
            if (entities == null)
            {
                return;
            }

            foreach (var ad in entities)
            {
                var advancedAd = ad as Entities.Ad;
                if (advancedAd != null)
                {
                    switch (advancedEditViewModel.AdvancedEditType)
                    {
                        case AdvancedEditType.ReplaceText:
                            advancedAd.DisplayUrl = AdvancedEditProvider.ReplaceText(advancedAd.DisplayUrl, advancedEditViewModel as ReplaceEditViewModel);
                            break;
                        case AdvancedEditType.AppendText:
                            advancedAd.DisplayUrl = AdvancedEditProvider.AppendText(advancedAd.DisplayUrl, advancedEditViewModel as AppendEditViewModel);
                            break;
                        case AdvancedEditType.UrlAdvancedEdit:
                            advancedAd.DisplayUrl = AdvancedEditProvider.AdvancedEditUrl(advancedAd.DisplayUrl, advancedEditViewModel as UrlAdvancedEditViewModel);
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
