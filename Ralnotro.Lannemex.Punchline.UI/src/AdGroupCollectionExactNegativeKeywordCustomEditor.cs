/*
 * Edits the exact negative keywords of a collection of ad groups in a modal child window. The
 * incoming CollectionProperty is unwrapped to a plain list, and a copy of that list goes into a
 * NegativeKeywordsEditor. On confirm, the edited list is wrapped again with IsSame set to true,
 * assigned to the collection's ExactNegativeKeywordsInfo, and reported through the edit-completed
 * event. ConfirmChanges assigns a given CollectionProperty unchanged.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Ralnotro.Lannemex.Punchline.Entities;
using Ralnotro.Lannemex.Punchline.UICommon;
using Ralnotro.Lannemex.Punchline.UIControls;

namespace Ralnotro.Lannemex.Punchline.UI
{
    public class AdGroupCollectionExactNegativeKeywordCustomEditor : EntityComplexPropertyCustomEditor
    {
        public override void Edit(object objectValue, object propertyValue)
        {
            var adGroupObjectCollection = objectValue as AdGroupObjectCollection;
            var collectionProperty = propertyValue as CollectionProperty<List<string>>;
            // When IsSame is false, Value is ignored and the editor starts from an empty list.
            var negativeKeywords = collectionProperty.IsSame ? collectionProperty.Value : new List<string>();
            Debug.Assert(negativeKeywords != null);
            var window = new CommonChildWindow("精确否定关键词");
            // The editor gets a copied list, and its count and length limits are the
            // exact-negative ones from EntityLimitation.
            var editor = new NegativeKeywordsEditor() { IsReadonly = IsReadonly, NegativeKeywords = negativeKeywords.Select(p => p).ToList(), NegativeKeywordsMaxCount = EntityLimitation.AdGroupExactNegativeKeywordsMaxCount, NegativeKeywordMaxLength = EntityLimitation.AdGroupExactNagativeKeywordsMaxLength };
            window.Content = editor;
            editor.Confirmed += (param0, param1) =>
            {
                // The confirmed value is always marked IsSame, because one list was entered for
                // the whole collection.
                var newValue = new CollectionProperty<List<string>>() { IsSame = true, Value = editor.NegativeKeywords };
                if (adGroupObjectCollection != null)
                {
                    adGroupObjectCollection.ExactNegativeKeywordsInfo = newValue;
                }

                // The old argument is the unwrapped list, while the new argument is the wrapped
                // CollectionProperty.
                RaiseEditCompletedEvent(negativeKeywords, newValue);
                window.Close();
            };
            editor.Canceled += (param0, param1) =>
            {
                window.Close();
            };
            window.ShowDialog();
        }


        public override void ConfirmChanges(object objectValue, object propertyValue)
        {
            var adGroupObjectCollection = objectValue as AdGroupObjectCollection;
            Debug.Assert(adGroupObjectCollection != null);
            var collectionProperty = propertyValue as CollectionProperty<List<string>>;
            adGroupObjectCollection.ExactNegativeKeywordsInfo = collectionProperty;
        }
    }
}
